/*
 * Serves untracked snapshots of import batches and their files to the user who owns them, and
 * retires batches with direct store statements. GetBatchAsync and GetFileAsync both build on
 * Matching, so the owner, deleted and consumed checks live in one place. Expiry is not part of
 * that match; only TryConsumeAsync and PurgeExpiredAsync test it. The direct statements bypass the
 * change tracker, so entities already tracked in the context keep the values they had.
 */
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace Ebys.Infrastructure.Persistence;

/// <summary>
/// IHelperDesktopImportStore over the import batches and their files. AddAsync only marks, like
/// the repositories; TryConsumeAsync and PurgeExpiredAsync write at once, each in one statement.
/// A batch matches while it is neither deleted nor consumed.
/// </summary>
public sealed class HelperDesktopImportStore : IHelperDesktopImportStore
{
    private readonly EbysDbContext _context;

    public HelperDesktopImportStore(EbysDbContext context)
    {
        _context = context;
    }

    public async Task AddAsync(HelperDesktopImportBatch batch, CancellationToken cancellationToken = default)
        => await _context.HelperDesktopImportBatches.AddAsync(batch, cancellationToken);

    /// <summary>
    /// A null action adds no action condition, so a batch of any action matches.
    /// </summary>
    private IQueryable<HelperDesktopImportBatch> Matching(Guid batchId, Guid userId, HelperDesktopImportAction? action)
    {
        var query = _context.HelperDesktopImportBatches.AsNoTracking()
            .Where(b => b.Id == batchId && b.UserId == userId && !b.IsDeleted && b.ConsumedAtUtc == null);
        if (action is { } a)
            query = query.Where(b => b.Action == a);
        return query;
    }

    public async Task<HelperDesktopImportBatchSnapshot?> GetBatchAsync(
        Guid batchId,
        Guid userId,
        HelperDesktopImportAction? action = null,
        CancellationToken cancellationToken = default)
    {
        // The batch header and its files are read in two queries. The first returns null for a
        // batch that does not match, and ExpiresAtUtc is passed on for the caller to judge.
        var batch = await Matching(batchId, userId, action)
            .Select(b => new { b.Id, b.UserId, b.Action, b.ExpiresAtUtc })
            .FirstOrDefaultAsync(cancellationToken);
        if (batch is null)
            return null;

        // Only metadata is projected, not Content. Deleted files are left out, the rest come back
        // in Order, and null text columns become empty strings.
        var files = await Matching(batchId, userId, action)
            .SelectMany(b => b.Files)
            .Where(f => !f.IsDeleted)
            .OrderBy(f => f.Order)
            .Select(f => new HelperDesktopImportFileMetadataSnapshot(
                f.Id,
                f.FileName ?? string.Empty,
                f.FileExtension ?? string.Empty,
                f.ContentType ?? string.Empty,
                f.FileSizeBytes,
                f.Order,
                f.ContentSha256 ?? string.Empty))
            .ToListAsync(cancellationToken);

        return new HelperDesktopImportBatchSnapshot(batch.Id, batch.UserId, batch.Action, batch.ExpiresAtUtc, files);
    }

    /// <summary>
    /// A single query pairs the matching batch with the requested file, including its Content. It
    /// returns null when the batch does not match or when the file is missing, deleted or in
    /// another batch. A null Content comes back as an empty array.
    /// </summary>
    public Task<HelperDesktopImportFileSnapshot?> GetFileAsync(
        Guid batchId,
        Guid fileId,
        Guid userId,
        HelperDesktopImportAction? action = null,
        CancellationToken cancellationToken = default)
        => Matching(batchId, userId, action)
            .SelectMany(b => b.Files.Where(f => f.Id == fileId && !f.IsDeleted), (b, f) => new HelperDesktopImportFileSnapshot(
                f.Id,
                b.Id,
                b.UserId,
                b.Action,
                f.FileName ?? string.Empty,
                f.FileExtension ?? string.Empty,
                f.ContentType ?? string.Empty,
                f.FileSizeBytes,
                f.Order,
                f.Content ?? Array.Empty<byte>(),
                f.ContentSha256 ?? string.Empty))
            .FirstOrDefaultAsync(cancellationToken);

    public async Task<bool> TryConsumeAsync(
        Guid batchId,
        Guid userId,
        HelperDesktopImportAction expectedAction,
        Guid documentId,
        DateTime consumedAtUtc,
        CancellationToken cancellationToken = default)
    {
        // One conditional UPDATE: of two competing calls only one finds the batch unconsumed.
        var consumed = await _context.HelperDesktopImportBatches
            .Where(b => b.Id == batchId && b.UserId == userId && b.Action == expectedAction
                        && !b.IsDeleted && b.ConsumedAtUtc == null && b.ExpiresAtUtc > consumedAtUtc)
            .ExecuteUpdateAsync(u => u
                .SetProperty(b => b.ConsumedAtUtc, consumedAtUtc)
                .SetProperty(b => b.ConsumedDocumentId, documentId), cancellationToken);
        // True only when exactly one row changed. A wrong user or action, or a deleted, already
        // consumed or expired batch, changes none. ExpiresAtUtc must be strictly later than
        // consumedAtUtc.
        return consumed == 1;
    }

    public async Task<int> PurgeExpiredAsync(DateTime nowUtc, CancellationToken cancellationToken = default)
    {
        // Files first, then their batches, together: inside the unit's transaction when one is
        // open, otherwise in one of their own.
        var own = _context.Database.CurrentTransaction is null
            ? await _context.Database.BeginTransactionAsync(cancellationToken)
            : null;
        try
        {
            // The expiry test covers every batch expiring at or before nowUtc, for any user,
            // whether or not it is deleted or consumed. Its child file rows are removed before the
            // batch rows themselves.
            await _context.HelperDesktopImportBatches
                .Where(b => b.ExpiresAtUtc <= nowUtc)
                .SelectMany(b => b.Files)
                .ExecuteDeleteAsync(cancellationToken);
            var removed = await _context.HelperDesktopImportBatches
                .Where(b => b.ExpiresAtUtc <= nowUtc)
                .ExecuteDeleteAsync(cancellationToken);
            if (own is not null)
                await own.CommitAsync(cancellationToken);
            // The count is of batches removed; removed files are not counted.
            return removed;
        }
        finally
        {
            // Leaving through an exception disposes this method's own transaction without a
            // commit, so neither delete stays. A joined outer transaction is left for its owner to
            // end.
            if (own is not null)
                await own.DisposeAsync();
        }
    }
}
