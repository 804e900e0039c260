/*
 * CreateSubmittedAsync and CreateApprovedAsync both go through CreateStatusAsync. It loads the
 * document with its non-deleted signatories and attachments in Order, and picks the next revision
 * number from the artifacts already stored. One timestamp is taken from the clock for the whole
 * artifact. Render builds the HTML from those lists, its UTF-8 bytes are hashed, and an anonymous
 * snapshot of the same data is serialized as the metadata JSON. The artifact is then added, saved
 * and mapped to a DTO.
 */
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

/// <summary>
/// Freezes a document at a workflow step: an HTML rendition of its heading, body and signatories
/// as they stand, the SHA-256 of those bytes and a JSON snapshot of its state. Revision numbers run
/// 1, 2, 3… per document, so the newest artifact has the highest number. The caller's save and
/// transaction come first; the artifact is saved at once, inside that transaction.
/// </summary>
public class DocumentArtifactService : IDocumentArtifactService
{
    /// <summary>
    /// Web defaults give camelCase property names in the snapshot JSON.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    private readonly IUnitOfWork _uow;
    private readonly IClock _clock;

    public DocumentArtifactService(IUnitOfWork uow, IClock clock)
    {
        _uow = uow;
        _clock = clock;
    }

    public Task<DocumentArtifactDto> CreateSubmittedAsync(Guid documentId, string createdBy)
        => CreateStatusAsync(documentId, DocumentArtifactKind.Submitted, createdBy);

    public Task<DocumentArtifactDto> CreateApprovedAsync(Guid documentId, string createdBy)
        => CreateStatusAsync(documentId, DocumentArtifactKind.Approved, createdBy);

    /// <summary>
    /// Throws InvalidOperationException when the document does not exist; nothing is written in
    /// that case.
    /// </summary>
    public async Task<DocumentArtifactDto> CreateStatusAsync(Guid documentId, DocumentArtifactKind artifactKind, string createdBy)
    {
        var document = await _uow.Documents.GetByIdAsync(documentId)
                       ?? throw new InvalidOperationException("Belge bulunamadı.");
        var signatories = (await _uow.DocumentSignatories.FindAsync(x => x.DocumentId == documentId && !x.IsDeleted))
            .OrderBy(x => x.Order)
            .ToList();
        var attachments = (await _uow.DocumentAttachments.FindAsync(x => x.DocumentId == documentId && !x.IsDeleted))
            .OrderBy(x => x.Order)
            .ToList();
        // Earlier artifacts of every kind are counted, so Submitted and Approved share one number
        // sequence. After r1 Submitted and r2 Approved, the next artifact is r3.
        var previous = await _uow.DocumentArtifacts.FindAsync(x => x.DocumentId == documentId);
        // DefaultIfEmpty(0) makes the first artifact revision 1 instead of failing on an empty
        // Max.
        var revision = previous.Select(x => x.RevisionNumber).DefaultIfEmpty(0).Max() + 1;
        // The same instant is written into the rendered footer and into FrozenAt, so the file and
        // its record agree.
        var frozenAt = _clock.UtcNow;

        // The hash is taken over exactly these bytes, so any later change to FileContent no longer
        // matches Sha256Hash.
        var content = Encoding.UTF8.GetBytes(Render(document, signatories, attachments, artifactKind, frozenAt));
        // Enums are stored by name, and attachments only by id, name, size and hash, not by
        // content.
        var snapshot = new
        {
            document.Id,
            document.DocumentNumber,
            Status = document.Status.ToString(),
            document.Title,
            document.Subject,
            document.DocumentDate,
            document.VersionNo,
            document.OwnerUserId,
            document.OwnerUserPositionId,
            ArtifactKind = artifactKind.ToString(),
            Signatories = signatories.Select(x => new
            {
                x.UserId,
                x.Order,
                SignatoryType = x.SignatoryType.ToString(),
                Status = x.Status.ToString(),
                x.ActionDate,
                x.ActedByFullName,
                x.RejectionReason
            }),
            Attachments = attachments.Select(x => new { x.Id, x.FileName, x.FileSizeBytes, x.ContentSha256 })
        };

        // File name example: document number "A 12/7" gives "A_12_7-Approved-r3.html". The hash is
        // stored as lowercase hex.
        var artifact = new DocumentArtifact
        {
            DocumentId = documentId,
            RevisionNumber = revision,
            ArtifactKind = artifactKind,
            FileName = $"{FileNameOf(document)}-{artifactKind}-r{revision}.html",
            ContentType = "text/html",
            FileSizeBytes = content.LongLength,
            FileContent = content,
            Sha256Hash = Convert.ToHexString(SHA256.HashData(content)).ToLowerInvariant(),
            MetadataSnapshotJson = JsonSerializer.Serialize(snapshot, JsonOptions),
            FrozenAt = frozenAt,
            CreatedBy = createdBy
        };
        await _uow.DocumentArtifacts.AddAsync(artifact);
        // Saved at once, without a cancellation token.
        await _uow.SaveChangesAsync();
        return Map(artifact);
    }

    public Task<DocumentArtifactDto> GetDisplayArtifactAsync(Guid documentId, bool createLegacyBackfill = true)
        => throw new NotSupportedException();

    /// <summary>
    /// The DTO carries the content bytes but not the size or the snapshot JSON.
    /// </summary>
    private static DocumentArtifactDto Map(DocumentArtifact x) => new(
        x.Id, x.DocumentId, x.RevisionNumber, x.ArtifactKind, x.FileName, x.ContentType, x.FileContent, x.Sha256Hash, x.FrozenAt);

    private static string FileNameOf(Document document)
    {
        // Without a document number, the id in its 32-digit "N" form, with no hyphens, names the
        // file.
        var name = string.IsNullOrWhiteSpace(document.DocumentNumber) ? document.Id.ToString("N") : document.DocumentNumber.Trim();
        var invalid = Path.GetInvalidFileNameChars();
        // Characters the platform forbids in file names, and spaces, become underscores.
        return new string(name.Select(c => invalid.Contains(c) || c == ' ' ? '_' : c).ToArray());
    }

    /// <summary>
    /// The body is the document's own HTML; every other value is encoded.
    /// </summary>
    private static string Render(Document document, IReadOnlyList<DocumentSignatory> signatories,
        IReadOnlyList<DocumentAttachment> attachments, DocumentArtifactKind kind, DateTime frozenAt)
    {
        // Null values render as empty text, never as "null".
        static string Encode(string? value) => WebUtility.HtmlEncode(value ?? string.Empty);
        var html = new StringBuilder();
        html.Append("<!DOCTYPE html><html lang=\"tr\"><head><meta charset=\"utf-8\"><title>")
            .Append(Encode(document.Title)).Append("</title></head><body>");
        html.Append("<header><p>Sayı: ").Append(Encode(document.DocumentNumber)).Append("</p>");
        if (document.DocumentDate is { } date)
            html.Append("<p>Tarih: ").Append(date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture)).Append("</p>");
        html.Append("<p>Konu: ").Append(Encode(document.Subject)).Append("</p>");
        if (!string.IsNullOrWhiteSpace(document.RecipientText))
            html.Append("<p>").Append(Encode(document.RecipientText)).Append("</p>");
        html.Append("</header><main>").Append(document.Content).Append("</main>");
        if (signatories.Count > 0)
        {
            html.Append("<section class=\"signatories\"><ol>");
            foreach (var signatory in signatories)
            {
                // The listed name falls back from the person who acted, to the position snapshot,
                // to the user id.
                html.Append("<li>").Append(Encode(signatory.ActedByFullName ?? signatory.TargetPositionSnapshot ?? signatory.UserId.ToString()))
                    .Append(" — ").Append(Encode(signatory.SignatoryType.ToString())).Append(" / ").Append(Encode(signatory.Status.ToString()));
                if (signatory.ActionDate is { } actionDate)
                    html.Append(" (").Append(actionDate.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture)).Append(')');
                html.Append("</li>");
            }
            html.Append("</ol></section>");
        }
        if (attachments.Count > 0)
        {
            html.Append("<section class=\"attachments\"><p>Ekler:</p><ol>");
            foreach (var attachment in attachments)
                html.Append("<li>").Append(Encode(attachment.FileName)).Append("</li>");
            html.Append("</ol></section>");
        }
        // The trailing "r" number is the document's VersionNo, not the artifact revision number.
        html.Append("<footer><p>").Append(Encode(kind.ToString())).Append(" · ").Append(frozenAt.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture))
            .Append(" · r").Append(document.VersionNo).Append("</p></footer></body></html>");
        return html.ToString();
    }
}
