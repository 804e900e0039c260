using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Infrastructure.Persistence;
using Microsoft.EntityFrameworkCore;

namespace Ebys.Infrastructure.Services;

/// <summary>
/// Issues document numbers from DocumentNumberCounter, one counter per prefix and year, in the
/// format of DocumentService ("DS-2026-00001"). The counter is raised by one upsert statement, so
/// two saves never get the same number; it bypasses the change tracker, so the caller's pending
/// changes are not saved with it, and it joins the caller's transaction when there is one.
/// </summary>
public sealed class DocumentNumberService : IDocumentNumberService
{
    private readonly EbysDbContext _context;
    private readonly IClock _clock;

    public DocumentNumberService(EbysDbContext context, IClock clock)
    {
        _context = context;
        _clock = clock;
    }

    public async Task<string> AllocateAsync(DocumentType documentType, CancellationToken cancellationToken = default)
    {
        // Same prefixes as DocumentService.GenerateDocumentNumberAsync.
        var prefix = documentType switch
        {
            DocumentType.Giden => "IC",
            DocumentType.Internal => "DS",
            DocumentType.Gelen => "GE",
            DocumentType.Official => "OL",
            _ => "BLG"
        };
        var now = _clock.UtcNow;
        var year = now.Year;

        var values = await _context.Database.SqlQuery<int>($"""
            INSERT INTO DocumentNumberCounters (Id, Year, Prefix, CurrentValue, CreatedDate, CreatedBy, IsDeleted)
            VALUES ({Guid.NewGuid()}, {year}, {prefix}, 1, {now}, {nameof(DocumentNumberService)}, 0)
            ON CONFLICT (Year, Prefix) DO UPDATE SET CurrentValue = CurrentValue + 1, UpdatedDate = {now}
            RETURNING CurrentValue AS Value
            """).ToListAsync(cancellationToken);

        return $"{prefix}-{year}-{values.Single():D5}";
    }
}
