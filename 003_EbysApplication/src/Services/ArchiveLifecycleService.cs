/*
 * Manages the retention and destruction lifecycle of archive documents. It computes retention due
 * dates and opens destruction requests after checking authorization, legal holds, document status
 * and duplicates. Opening a request records a JSON manifest of the document's files and moves the
 * document to DestructionPending. A second user then decides the request: a rejection returns the
 * document to ArchiveCandidate, and an approval deletes storage objects nothing else references,
 * marks the document Destroyed and queues an index delete. Each state change is saved, audited and
 * committed in one unit-of-work transaction and rolled back if any step throws.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Ebys.Application.Services;

public sealed class ArchiveLifecycleService : IArchiveLifecycleService
{
    private readonly IUnitOfWork _uow;
    private readonly IArchiveAuthorizationService _authorization;
    private readonly IArchiveObjectStorage _storage;
    private readonly IAuditService _audit;

    public ArchiveLifecycleService(IUnitOfWork uow, IArchiveAuthorizationService authorization, IArchiveObjectStorage storage, IAuditService audit)
    {
        _uow = uow;
        _authorization = authorization;
        _storage = storage;
        _audit = audit;
    }

    /// <summary>
    /// Returns null for permanent retention, otherwise the trigger's start date plus
    /// durationMonths. AddMonths clamps to the month's last day, so a start on the 31st plus one
    /// month lands on the last day of a shorter month.
    /// </summary>
    public DateTime? CalculateRetentionDueDate(
        DateTime createdDate,
        DateTime? documentDate,
        DateTime? folderClosedAtUtc,
        ArchiveRetentionTriggerType triggerType,
        int? durationMonths,
        bool keepPermanently)
    {
        if (keepPermanently) return null;
        // This check comes after keepPermanently, so a permanent policy needs no duration, while
        // zero, negative or missing months fail for every other policy.
        if (durationMonths is null or <= 0) throw new InvalidOperationException("Saklama süresi ay cinsinden pozitif olmalıdır.");

        // Unlisted trigger values fall back to createdDate. ManualTrigger always throws, since
        // this method takes no parameter for its start date.
        var start = triggerType switch
        {
            ArchiveRetentionTriggerType.DocumentCreated => createdDate,
            ArchiveRetentionTriggerType.DocumentDate => documentDate ?? throw new InvalidOperationException("Belge tarihi bulunamadı."),
            ArchiveRetentionTriggerType.FolderClosed => folderClosedAtUtc ?? throw new InvalidOperationException("Klasör kapanış tarihi bulunamadı."),
            ArchiveRetentionTriggerType.ManualTrigger => throw new InvalidOperationException("Manuel tetik için başlangıç tarihi ayrıca verilmelidir."),
            _ => createdDate
        };

        return start.AddMonths(durationMonths.Value);
    }

    public async Task<ArchiveDestructionRequestDto> RequestDestructionAsync(Guid archiveDocumentId, Guid requestedByUserId, string reason, string actor, string? ipAddress = null)
    {
        // Opening a request needs the BulkOperate permission on the document, and it is checked
        // before the document is even loaded.
        if (!await _authorization.CanAsync(ArchiveResourceType.Document, archiveDocumentId, requestedByUserId, ArchivePermission.BulkOperate))
            throw new UnauthorizedAccessException("İmha talebi oluşturma izniniz yok.");

        var document = await _uow.ArchiveDocuments.GetByIdAsync(archiveDocumentId) ?? throw new InvalidOperationException("Arşiv belgesi bulunamadı.");
        // A hold counts as active when it is flagged active and is either open-ended or ends later
        // than the current UTC time.
        var hasActiveHold = (await _uow.ArchiveLegalHolds.FindAsync(x => x.ArchiveDocumentId == archiveDocumentId && x.IsActive && (x.EndsAtUtc == null || x.EndsAtUtc > DateTime.UtcNow))).Any();
        if (hasActiveHold) throw new InvalidOperationException("Legal hold bulunan belge imha sürecine alınamaz.");
        // Only RetentionDueForReview or ArchiveCandidate documents qualify. A document already in
        // DestructionPending is therefore rejected here before the pending-request query runs.
        if (document.Status is not (ArchiveDocumentStatus.RetentionDueForReview or ArchiveDocumentStatus.ArchiveCandidate))
            throw new InvalidOperationException("Belge imha adayı durumunda değil.");

        var hasPending = (await _uow.ArchiveDestructionRequests.FindAsync(x => x.ArchiveDocumentId == archiveDocumentId && x.Status == ArchiveDestructionRequestStatus.Pending)).Any();
        if (hasPending) throw new InvalidOperationException("Belge için bekleyen bir imha talebi zaten var.");
        if (string.IsNullOrWhiteSpace(reason)) throw new InvalidOperationException("İmha gerekçesi zorunludur.");

        // The manifest is built before the transaction begins. It captures file ids, names,
        // lengths and hashes as they are at request time, so the request keeps a record of what
        // was scheduled for destruction.
        var request = new ArchiveDestructionRequest
        {
            ArchiveDocumentId = archiveDocumentId,
            RequestedByUserId = requestedByUserId,
            RetentionPolicyId = document.RetentionPolicyId,
            Reason = reason.Trim(),
            ManifestJson = await BuildManifestAsync(document),
            CreatedBy = actor
        };

        await _uow.BeginTransactionAsync();
        try
        {
            await _uow.ArchiveDestructionRequests.AddAsync(request);
            document.Status = ArchiveDocumentStatus.DestructionPending;
            document.UpdatedBy = actor;
            _uow.ArchiveDocuments.Update(document);
            await _uow.SaveChangesAsync();
            // The audit call sits inside the try block, so an exception from it also rolls back
            // the saved request and the status change.
            await _audit.LogAsync("ArchiveDestructionRequested", "ArchiveDocument", document.Id, "Success", requestedByUserId, ipAddress, "Arşiv belgesi için imha talebi oluşturuldu.", new { request.Id, request.Reason, request.ManifestJson });
            await _uow.CommitAsync();
            return Map(request);
        }
        catch
        {
            await _uow.RollbackAsync();
            throw;
        }
    }

    public async Task<ArchiveDestructionRequestDto> DecideDestructionAsync(Guid requestId, Guid decidedByUserId, bool approved, string? note, string actor, string? ipAddress = null)
    {
        var request = await _uow.ArchiveDestructionRequests.GetByIdAsync(requestId) ?? throw new InvalidOperationException("İmha talebi bulunamadı.");
        if (request.Status != ArchiveDestructionRequestStatus.Pending) throw new InvalidOperationException("İmha talebi artık beklemede değil.");
        // Enforces two-person control: the requester can never settle their own request, whatever
        // permissions they hold.
        if (request.RequestedByUserId == decidedByUserId) throw new InvalidOperationException("İmha talebini oluşturan kullanıcı nihai kararı veremez.");
        if (!await _authorization.CanAsync(ArchiveResourceType.Document, request.ArchiveDocumentId, decidedByUserId, ArchivePermission.ApproveDestruction))
            throw new UnauthorizedAccessException("İmha talebini karara bağlama izniniz yok.");

        // The hold is checked again at decision time, so a hold created after the request blocks
        // both approval and rejection until it ends.
        var hasActiveHold = (await _uow.ArchiveLegalHolds.FindAsync(x => x.ArchiveDocumentId == request.ArchiveDocumentId && x.IsActive && (x.EndsAtUtc == null || x.EndsAtUtc > DateTime.UtcNow))).Any();
        if (hasActiveHold) throw new InvalidOperationException("Legal hold bulunan belge imha edilemez.");
        var document = await _uow.ArchiveDocuments.GetByIdAsync(request.ArchiveDocumentId) ?? throw new InvalidOperationException("Arşiv belgesi bulunamadı.");

        // A blank or whitespace note is stored as null. The audit payload below still carries the
        // note exactly as passed in.
        var approval = new ArchiveDestructionApproval { DestructionRequestId = request.Id, ApprovedByUserId = decidedByUserId, Approved = approved, Note = string.IsNullOrWhiteSpace(note) ? null : note.Trim(), CreatedBy = actor };
        await _uow.BeginTransactionAsync();
        try
        {
            await _uow.ArchiveDestructionApprovals.AddAsync(approval);
            if (!approved)
            {
                request.Status = ArchiveDestructionRequestStatus.Rejected;
                // Rejection puts the document back into ArchiveCandidate, which lets a later
                // request be opened for it.
                document.Status = ArchiveDocumentStatus.ArchiveCandidate;
            }
            else
            {
                // Storage deletion runs before the request and document status changes are saved.
                // The StoredFileObject updates it makes are only tracked, and they are persisted
                // by the SaveChangesAsync below.
                await DestroyUnsharedObjectsAsync(document.Id, actor);
                request.Status = ArchiveDestructionRequestStatus.Approved;
                request.CompletedAtUtc = DateTime.UtcNow;
                document.Status = ArchiveDocumentStatus.Destroyed;
                document.DestroyedAtUtc = DateTime.UtcNow;
                // The outbox row is written in the same transaction as the Destroyed status, so
                // the index delete is queued only if the destruction commits.
                await _uow.ArchiveIndexOutbox.AddAsync(new ArchiveIndexOutbox { AggregateType = "ArchiveDocument", AggregateId = document.Id, Operation = "Delete", PayloadJson = JsonSerializer.Serialize(new { ArchiveDocumentId = document.Id }), CreatedBy = actor });
            }
            request.UpdatedBy = actor; document.UpdatedBy = actor;
            _uow.ArchiveDestructionRequests.Update(request); _uow.ArchiveDocuments.Update(document);
            await _uow.SaveChangesAsync();
            await _audit.LogAsync(
                approved ? "ArchiveDestroyed" : "ArchiveDestructionRejected",
                "ArchiveDocument", document.Id, "Success", decidedByUserId, ipAddress,
                approved ? "Arşiv belgesi iki kişilik kontrolle imha edildi." : "İmha talebi reddedildi.",
                new { DestructionRequestId = request.Id, request.RequestedByUserId, DecidedByUserId = decidedByUserId, Note = note });
            await _uow.CommitAsync();
            return Map(request);
        }
        catch { await _uow.RollbackAsync(); throw; }
    }

    /// <summary>
    /// Deletes a file's stored object only when no other archive document and no document
    /// attachment references that object. Missing or already-destroyed objects are skipped, so
    /// files shared with other records are kept.
    /// </summary>
    private async Task DestroyUnsharedObjectsAsync(Guid documentId, string actor)
    {
        var files = await _uow.ArchiveDocumentFiles.FindAsync(x => x.ArchiveDocumentId == documentId);
        foreach (var file in files)
        {
            // Filtering out the current document matters because its own links always match
            // StoredFileObjectId and would otherwise block every deletion.
            var otherArchiveReferences = (await _uow.ArchiveDocumentFiles.FindAsync(x => x.StoredFileObjectId == file.StoredFileObjectId && x.ArchiveDocumentId != documentId)).Any();
            var documentAttachmentReferences = (await _uow.DocumentAttachments.FindAsync(x => x.StoredFileObjectId == file.StoredFileObjectId)).Any();
            if (otherArchiveReferences || documentAttachmentReferences) continue;
            var stored = await _uow.StoredFileObjects.GetByIdAsync(file.StoredFileObjectId);
            if (stored is null || stored.Status == StoredFileStatus.Destroyed) continue;
            await _storage.DeleteAsync(stored.ObjectKey);
            stored.Status = StoredFileStatus.Destroyed;
            stored.UpdatedBy = actor;
            _uow.StoredFileObjects.Update(stored);
        }
    }

    private async Task<string> BuildManifestAsync(ArchiveDocument document)
    {
        // Files whose StoredFileObject record cannot be found are left out of the manifest rather
        // than failing the request.
        var files = await _uow.ArchiveDocumentFiles.FindAsync(x => x.ArchiveDocumentId == document.Id);
        var objects = new List<object>();
        foreach (var file in files)
        {
            var stored = await _uow.StoredFileObjects.GetByIdAsync(file.StoredFileObjectId);
            if (stored is not null) objects.Add(new { stored.Id, stored.OriginalFileName, stored.Length, stored.Sha256Hash });
        }
        return JsonSerializer.Serialize(new { document.Id, document.Number, document.Title, Files = objects });
    }

    /// <summary>
    /// The DTO carries an ETag derived from RowVersion, which callers can use for concurrency
    /// checks on the request row.
    /// </summary>
    private static ArchiveDestructionRequestDto Map(ArchiveDestructionRequest x)
        => new(x.Id, x.ArchiveDocumentId, x.RequestedByUserId, x.Status, x.Reason, x.CreatedDate, ArchiveEtags.ToETag(x.RowVersion));
}
