/*
 * Manages archive documents: reading them behind permission checks, creating them from an uploaded
 * file or from an existing EBYS document, moving them between folders, and deleting them. Each
 * write runs inside a unit-of-work transaction. The transaction saves the entity changes, adds an
 * index outbox row carrying the document id, writes an audit entry, and only then commits; any
 * exception rolls it back. An uploaded file goes to quarantine object storage first, where it is
 * inspected, hashed and matched against existing clean stored objects before any database row is
 * written. Methods that return a document build the DTO through MapAsync, whose ETag from the row
 * version is what MoveAsync and DeleteAsync later compare.
 */
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Interfaces;
using Ebys.Domain.Enums;
using Microsoft.Extensions.Logging;

namespace Ebys.Application.Services;

/// <summary>
/// The optional logger is used only to warn when upload cleanup fails, so the service works without
/// one.
/// </summary>
public sealed class ArchiveDocumentService(
    IUnitOfWork uow,
    IArchiveAuthorizationService authorization,
    IDocumentService documentService,
    IArchiveObjectStorage storage,
    IArchiveFileInspectionService inspection,
    IAuditService audit,
    ILogger<ArchiveDocumentService>? logger = null)
    : IArchiveDocumentService
{
    private readonly IUnitOfWork _uow = uow;
    private readonly IArchiveAuthorizationService _authorization = authorization;
    private readonly IDocumentService _documentService = documentService;
    private readonly IArchiveObjectStorage _storage = storage;
    private readonly IArchiveFileInspectionService _inspection = inspection;
    private readonly IAuditService _audit = audit;
    private readonly ILogger<ArchiveDocumentService>? _logger = logger;

    /// <summary>
    /// Returns null in three cases: the user lacks View on the archive document, the document does
    /// not exist, or it is linked to an EBYS document the user cannot view. Callers cannot tell
    /// these cases apart. The archive permission is checked before the row is loaded.
    /// </summary>
    public async Task<ArchiveDocumentDto?> GetAsync(Guid id, Guid userId, bool canViewAllEbys = false)
    {
        if (!await _authorization.CanAsync(ArchiveResourceType.Document, id, userId, ArchivePermission.View)) return null;
        var entity = await _uow.ArchiveDocuments.GetByIdAsync(id);
        if (entity is null) return null;
        // A manually uploaded document has no link row, so the EBYS visibility check on the next
        // line is skipped for it.
        var link = await _uow.ArchiveDocumentEbysLinks.FirstOrDefaultAsync(x => x.ArchiveDocumentId == id);
        if (link is not null && !await _documentService.CanViewDocumentAsync(link.EbysDocumentId, userId, canViewAllEbys)) return null;
        return await MapAsync(entity, link);
    }

    /// <summary>
    /// Rejects a missing folder permission, an empty upload (Length zero or negative) and any
    /// source type other than the two manual kinds before anything is written to storage.
    /// </summary>
    public async Task<ArchiveDocumentDto> CreateAsync(CreateArchiveDocumentDto dto, ArchiveUploadDto upload, Guid userId, string actor, string? ipAddress = null, CancellationToken cancellationToken = default)
    {
        if (!await _authorization.CanAsync(ArchiveResourceType.Folder, dto.FolderId, userId, ArchivePermission.CreateDocument))
            throw new UnauthorizedAccessException("Bu klasöre belge ekleme izniniz yok.");
        if (upload.Length <= 0) throw new InvalidOperationException("Yüklenecek dosya boş olamaz.");
        if (dto.SourceType is not (ArchiveDocumentSourceType.ManualScan or ArchiveDocumentSourceType.ManualNative))
            throw new InvalidOperationException("Geçersiz belge kaynağı.");

        // The upload is written to storage before validation and the transaction, so every failure
        // path below must remove this object unless the database commit succeeded.
        var stored = await _storage.PutQuarantineAsync(upload.FileName, upload.Length, upload.Content, cancellationToken);
        // Set only after CommitAsync returns. Once the rows referencing the stored object are
        // committed, the outer catch must no longer delete it, even if MapAsync throws afterwards.
        var committed = false;
        try
        {
            ArchiveFileInspectionResult inspected;
            // The quarantined copy is read back from storage for inspection, and the stream is
            // disposed before the database work starts.
            await using (var stream = await _storage.OpenReadAsync(stored.ObjectKey, cancellationToken))
                inspected = await _inspection.InspectAsync(upload.FileName, upload.ContentType, stream, cancellationToken);
            // Deduplicates by content. An existing object is reused only if it has the same
            // SHA-256 hash, the same length and Clean status. A new object keeps whatever status
            // the inspection reported, so a non-clean upload is still stored and linked.
            var existingObject = (await _uow.StoredFileObjects.FindAsync(x => x.Sha256Hash == inspected.Sha256Hash && x.Length == stored.Length && x.Status == StoredFileStatus.Clean)).FirstOrDefault();
            var fileObject = existingObject ?? new StoredFileObject
            {
                StorageProvider = stored.Provider,
                BucketName = stored.Bucket,
                ObjectKey = stored.ObjectKey,
                OriginalFileName = Path.GetFileName(upload.FileName),
                Extension = inspected.Extension,
                ContentType = inspected.ContentType,
                Length = stored.Length,
                Sha256Hash = inspected.Sha256Hash,
                Status = inspected.Status,
                ScanMessage = inspected.Message,
                ScannedAtUtc = DateTime.UtcNow,
                CreatedBy = actor
            };
            // When an identical clean object already exists, the fresh quarantine copy is
            // redundant and is removed right away. The new rows point at the existing object's Id.
            if (existingObject is not null)
                await _storage.DeleteAsync(stored.ObjectKey, cancellationToken);
            // Require trims Number and Title and enforces limits of 150 and 500 characters. A
            // blank value throws here, and the outer catch still removes the uploaded object.
            var document = new ArchiveDocument
            {
                FolderId = dto.FolderId,
                DocumentTypeId = dto.DocumentTypeId,
                SecurityClassificationId = dto.SecurityClassificationId,
                RetentionPolicyId = dto.RetentionPolicyId,
                Number = Require(dto.Number, "Belge numarası", 150),
                Title = Require(dto.Title, "Belge başlığı", 500),
                DocumentDate = dto.DocumentDate,
                SourceType = dto.SourceType,
                Status = ArchiveDocumentStatus.Draft,
                CreatedBy = actor
            };
            // Everything from here to CommitAsync is one transaction. The audit call sits between
            // SaveChangesAsync and CommitAsync, so an audit failure also rolls the rows back.
            await _uow.BeginTransactionAsync();
            try
            {
                // A reused object already has a row, so only a new one is added.
                if (existingObject is null)
                    await _uow.StoredFileObjects.AddAsync(fileObject);
                await _uow.ArchiveDocuments.AddAsync(document);
                // The file and version rows take document.Id and fileObject.Id as they are before
                // SaveChangesAsync, so both ids must already be set on the new entities.
                await _uow.ArchiveDocumentFiles.AddAsync(new ArchiveDocumentFile
                {
                    ArchiveDocumentId = document.Id,
                    StoredFileObjectId = fileObject.Id,
                    IsPrimary = true,
                    CreatedBy = actor
                });
                await _uow.ArchiveDocumentVersions.AddAsync(new ArchiveDocumentVersion
                {
                    ArchiveDocumentId = document.Id,
                    StoredFileObjectId = fileObject.Id,
                    VersionNumber = 1,
                    MetadataSnapshotJson = "{}",
                    ChangeNote = "İlk sürüm",
                    CreatedBy = actor
                });
                // The outbox row carries only the document id and is committed together with the
                // document, so indexing sees a document only once it exists.
                await _uow.ArchiveIndexOutbox.AddAsync(CreateOutbox(document.Id, "Upsert", actor));
                await _uow.SaveChangesAsync(cancellationToken);
                await _audit.LogAsync("ArchiveDocumentUploaded", "ArchiveDocument", document.Id, "Success", userId, ipAddress,
                    $"{document.Title} arşive yüklendi.", new { fileObject.Id, fileObject.Sha256Hash, fileObject.Status }, cancellationToken);
                await _uow.CommitAsync();
                committed = true;
                return await MapAsync(document, null);
            }
            catch
            {
                await _uow.RollbackAsync();
                throw;
            }
        }
        catch
        {
            // Cleanup has its own 15-second token rather than cancellationToken, so it still runs
            // when the failure came from the caller's cancellation. A cleanup failure is only
            // logged, and the original exception is rethrown.
            if (!committed)
            {
                using var cleanupTimeout = new CancellationTokenSource(TimeSpan.FromSeconds(15));
                try
                {
                    await _storage.DeleteAsync(stored.ObjectKey, cleanupTimeout.Token);
                }
                catch
                {
                    _logger?.LogWarning("Arşiv yüklemesi temizlenemedi: {ObjectKey}", stored.ObjectKey);
                }
            }
            throw;
        }
    }

    /// <summary>
    /// Creates an archive record that points at an EBYS document without copying any file, hence
    /// Copied = false in the audit data. The user needs CreateDocument on the folder and view
    /// rights on the EBYS document.
    /// </summary>
    public async Task<ArchiveDocumentDto> LinkEbysAsync(LinkEbysArchiveDocumentDto dto, Guid userId, bool canViewAllEbys, string actor, string? ipAddress = null)
    {
        if (!await _authorization.CanAsync(ArchiveResourceType.Folder, dto.FolderId, userId, ArchivePermission.CreateDocument))
            throw new UnauthorizedAccessException("Bu klasöre belge ekleme izniniz yok.");
        if (!await _documentService.CanViewDocumentAsync(dto.EbysDocumentId, userId, canViewAllEbys))
            throw new UnauthorizedAccessException("EBYS evrakına erişim izniniz yok.");
        var ebys = await _uow.Documents.GetByIdAsync(dto.EbysDocumentId) ?? throw new InvalidOperationException("EBYS evrakı bulunamadı.");
        // Each EBYS document may be linked to only one archive document. A second attempt throws
        // instead of creating a duplicate.
        var existing = await _uow.ArchiveDocumentEbysLinks.FirstOrDefaultAsync(x => x.EbysDocumentId == dto.EbysDocumentId);
        if (existing is not null) throw new InvalidOperationException("Bu EBYS evrakı zaten arşivde. Mevcut kaydı taşıyabilirsiniz.");
        // Number falls back to the EBYS id in "N" format (32 hex digits without hyphens) when the
        // EBYS number is blank. Status mirrors the EBYS published flag.
        var document = new ArchiveDocument
        {
            FolderId = dto.FolderId,
            DocumentTypeId = dto.DocumentTypeId,
            SecurityClassificationId = dto.SecurityClassificationId,
            Number = string.IsNullOrWhiteSpace(ebys.DocumentNumber) ? ebys.Id.ToString("N") : ebys.DocumentNumber,
            Title = ebys.Title,
            Description = ebys.Subject,
            DocumentDate = ebys.DocumentDate,
            SourceType = ArchiveDocumentSourceType.Ebys,
            Status = ebys.IsPublished ? ArchiveDocumentStatus.Published : ArchiveDocumentStatus.Draft,
            CreatedBy = actor
        };
        // The preferred artifact is the one with the highest RevisionNumber. For example,
        // revisions 1, 2 and 3 give the revision-3 artifact. The preferred attachment is the one
        // with the lowest Order. Either is null when the EBYS document has none.
        var link = new ArchiveDocumentEbysLink
        {
            ArchiveDocumentId = document.Id,
            EbysDocumentId = ebys.Id,
            PreferredArtifactId =
                (await _uow.DocumentArtifacts.FindAsync(x => x.DocumentId == ebys.Id))
                    .OrderByDescending(x => x.RevisionNumber)
                    .FirstOrDefault()?.Id,
            PreferredAttachmentId =
                (await _uow.DocumentAttachments.FindAsync(x => x.DocumentId == ebys.Id))
                    .OrderBy(x => x.Order)
                    .FirstOrDefault()?.Id,
            CreatedBy = actor
        };
        await _uow.BeginTransactionAsync();
        try
        {
            await _uow.ArchiveDocuments.AddAsync(document);
            await _uow.ArchiveDocumentEbysLinks.AddAsync(link);
            await _uow.ArchiveIndexOutbox.AddAsync(CreateOutbox(document.Id, "Upsert", actor));
            await _uow.SaveChangesAsync();
            await _audit.LogAsync("ArchiveEbysLinked", "ArchiveDocument", document.Id, "Success", userId, ipAddress,
                $"{ebys.DocumentNumber} numaralı EBYS evrakı arşive bağlandı.", new { EbysDocumentId = ebys.Id, Copied = false });
            await _uow.CommitAsync();
            return await MapAsync(document, link);
        }
        catch
        {
            await _uow.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Requires Move on the document and CreateDocument on the target folder. The target folder
    /// must exist, and the caller's ETag must match the current row version before any field
    /// changes.
    /// </summary>
    public async Task<ArchiveDocumentDto> MoveAsync(Guid id, MoveArchiveDocumentDto dto, Guid userId, string actor, string? ipAddress = null)
    {
        var document = await _uow.ArchiveDocuments.GetByIdAsync(id) ?? throw new InvalidOperationException("Arşiv belgesi bulunamadı.");
        if (!await _authorization.CanAsync(ArchiveResourceType.Document, id, userId, ArchivePermission.Move) ||
            !await _authorization.CanAsync(ArchiveResourceType.Folder, dto.FolderId, userId, ArchivePermission.CreateDocument))
            throw new UnauthorizedAccessException("Belgeyi taşıma izniniz yok.");
        if (await _uow.ArchiveFolders.GetByIdAsync(dto.FolderId) is null) throw new InvalidOperationException("Hedef klasör bulunamadı.");
        ArchiveEtags.EnsureMatches(document.RowVersion, dto.ETag);
        document.FolderId = dto.FolderId;
        document.UpdatedBy = actor;
        await MutateAsync(document, userId, ipAddress, "ArchiveDocumentMoved", "Arşiv belgesi taşındı.");
        // The EBYS link is read only so the returned DTO can carry the linked EBYS id.
        var link = await _uow.ArchiveDocumentEbysLinks.FirstOrDefaultAsync(x => x.ArchiveDocumentId == id);
        return await MapAsync(document, link);
    }

    /// <summary>
    /// The document's existence, Delete permission and ETag are all checked before the transaction
    /// starts. An Upsert is never queued here; the outbox row uses the "Delete" operation so the
    /// index drops the entry.
    /// </summary>
    public async Task DeleteAsync(Guid id, Guid userId, string actor, string? etag, string? ipAddress = null)
    {
        var document = await _uow.ArchiveDocuments.GetByIdAsync(id) ?? throw new InvalidOperationException("Arşiv belgesi bulunamadı.");
        if (!await _authorization.CanAsync(ArchiveResourceType.Document, id, userId, ArchivePermission.Delete))
            throw new UnauthorizedAccessException("Belgeyi silme izniniz yok.");
        ArchiveEtags.EnsureMatches(document.RowVersion, etag);
        document.UpdatedBy = actor;
        await _uow.BeginTransactionAsync();
        try
        {
            _uow.ArchiveDocuments.Delete(document);
            await _uow.ArchiveIndexOutbox.AddAsync(CreateOutbox(id, "Delete", actor));
            await _uow.SaveChangesAsync();
            await _audit.LogAsync("ArchiveDocumentDeleted", "ArchiveDocument", id, "Success", userId, ipAddress, $"{document.Title} arşiv belgesi silindi.");
            await _uow.CommitAsync();
        }
        catch
        {
            await _uow.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Shared commit path for updates. The outbox row's actor is UpdatedBy, falling back to
    /// CreatedBy when UpdatedBy is null.
    /// </summary>
    private async Task MutateAsync(ArchiveDocument document, Guid userId, string? ipAddress, string action, string description)
    {
        await _uow.BeginTransactionAsync();
        try
        {
            _uow.ArchiveDocuments.Update(document);
            await _uow.ArchiveIndexOutbox.AddAsync(CreateOutbox(document.Id, "Upsert", document.UpdatedBy ?? document.CreatedBy));
            await _uow.SaveChangesAsync();
            await _audit.LogAsync(action, "ArchiveDocument", document.Id, "Success", userId, ipAddress, description);
            await _uow.CommitAsync();
        }
        catch
        {
            await _uow.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Chooses one file for the DTO status. Sorting IsPrimary descending puts primary files first,
    /// then the lowest Order wins. For example, {IsPrimary false, Order 0} and {IsPrimary true,
    /// Order 3} yield the second. With no files, the file status is null.
    /// </summary>
    private async Task<ArchiveDocumentDto> MapAsync(ArchiveDocument document, ArchiveDocumentEbysLink? link)
    {
        var primary = (await _uow.ArchiveDocumentFiles.FindAsync(x => x.ArchiveDocumentId == document.Id))
            .OrderByDescending(x => x.IsPrimary).ThenBy(x => x.Order).FirstOrDefault();
        var file = primary is null ? null : await _uow.StoredFileObjects.GetByIdAsync(primary.StoredFileObjectId);
        return new ArchiveDocumentDto(document.Id, document.FolderId, document.DocumentTypeId, document.Number, document.Title,
            document.DocumentDate, document.SourceType, document.Status, link?.EbysDocumentId, file?.Status, ArchiveEtags.ToETag(document.RowVersion));
    }

    /// <summary>
    /// The payload holds only the document id, so an outbox consumer must reload the document to
    /// get its current data.
    /// </summary>
    private static ArchiveIndexOutbox CreateOutbox(Guid documentId, string operation, string actor) => new()
    {
        AggregateType = "ArchiveDocument",
        AggregateId = documentId,
        Operation = operation,
        PayloadJson = JsonSerializer.Serialize(new { DocumentId = documentId }),
        CreatedBy = actor
    };

    /// <summary>
    /// Validation runs on the trimmed value. Null or whitespace throws; "  abc  " becomes "abc"
    /// (length 3). A value whose trimmed length exceeds maxLength throws rather than being cut
    /// short.
    /// </summary>
    private static string Require(string value, string name, int maxLength)
    {
        if (string.IsNullOrWhiteSpace(value)) throw new InvalidOperationException($"{name} zorunludur.");
        var trimmed = value.Trim();
        if (trimmed.Length > maxLength) throw new InvalidOperationException($"{name} en fazla {maxLength} karakter olabilir.");
        return trimmed;
    }
}
