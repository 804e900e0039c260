/*
 * Manages OCR jobs for documents whose search index status is PendingOcr or Partial. A job counts
 * as active while it is Pending or Processing, and enqueueing refuses a second active job for the
 * same document. Jobs can be added one at a time or for every candidate that has no active job. A
 * job can also be completed by hand with supplied text, which then reindexes the document, or it
 * can be cancelled. Listings join jobs with documents from the document service and with the names
 * of the requesting users.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class DocumentOcrQueueService : IDocumentOcrQueueService
{
    private readonly IUnitOfWork _uow;
    private readonly IDocumentService _documentService;
    private readonly ISearchIndexService _searchIndexService;

    public DocumentOcrQueueService(IUnitOfWork uow, IDocumentService documentService, ISearchIndexService searchIndexService)
    {
        _uow = uow;
        _documentService = documentService;
        _searchIndexService = searchIndexService;
    }

    public async Task<IReadOnlyList<DocumentSearchAdminItemDto>> GetCandidatesAsync()
    {
        // Most recently indexed documents come first; a document with no index time is sorted by
        // its creation date instead.
        var docs = (await _documentService.GetAllAsync())
            .Where(x => x.SearchIndexStatus is "PendingOcr" or "Partial")
            .OrderByDescending(x => x.SearchIndexedAt ?? x.CreatedDate)
            .ToList();
        // If a document has several active jobs, only the newest by CreatedDate is kept, giving
        // one entry per document.
        var activeJobs = (await _uow.DocumentOcrJobs.FindAsync(x => x.Status == DocumentOcrJobStatus.Pending || x.Status == DocumentOcrJobStatus.Processing))
            .GroupBy(x => x.DocumentId)
            .ToDictionary(
                x => x.Key,
                x => x.OrderByDescending(y => y.CreatedDate).First());

        return docs
            .Select(doc =>
            {
                // When no active job exists, activeJob stays null, so HasActiveOcrJob is false and
                // the job id and status are null.
                activeJobs.TryGetValue(doc.Id, out var activeJob);
                return new DocumentSearchAdminItemDto(
                    doc.Id,
                    doc.DocumentNumber,
                    doc.Subject,
                    doc.DocumentType,
                    doc.SearchIndexStatus,
                    doc.SearchWarningSummary,
                    doc.SearchSourceSummary,
                    doc.SearchIndexedAt,
                    activeJob != null,
                    activeJob?.Id,
                    activeJob?.Status.ToString());
            })
            .ToList();
    }

    public async Task<IReadOnlyList<DocumentOcrQueueItemDto>> GetJobsAsync()
    {
        var jobs = (await _uow.DocumentOcrJobs.GetAllAsync()).OrderByDescending(x => x.CreatedDate).ToList();
        var docs = await _documentService.GetAllAsync();
        var documentMap = docs.ToDictionary(x => x.Id, x => x);

        var userIds = jobs.Select(x => x.RequestedByUserId).Distinct().ToList();
        // Users are queried only when there are jobs; with no jobs an empty map is used and no
        // query runs.
        var userMap = userIds.Count == 0
            ? new Dictionary<Guid, User>()
            : (await _uow.Users.FindAsync(x => userIds.Contains(x.Id))).ToDictionary(x => x.Id, x => x);

        // Jobs whose document is not returned by the document service are left out, which keeps
        // the dictionary lookup below from throwing.
        return jobs
            .Where(x => documentMap.ContainsKey(x.DocumentId))
            .Select(job =>
            {
                var document = documentMap[job.DocumentId];
                userMap.TryGetValue(job.RequestedByUserId, out var requestedBy);

                // A requester not found among the users is shown with a fixed fallback name.
                return new DocumentOcrQueueItemDto(
                    job.Id,
                    job.DocumentId,
                    document.DocumentNumber,
                    document.Subject,
                    job.Status,
                    requestedBy?.FullName ?? "Bilinmeyen kullanıcı",
                    job.CreatedDate,
                    job.CompletedAt,
                    job.FailureReason,
                    job.ExtractedText,
                    document.SearchIndexStatus)
                {
                    AttemptCount = job.AttemptCount,
                    NextAttemptAtUtc = job.NextAttemptAtUtc
                };
            })
            .ToList();
    }

    public async Task<DocumentOcrQueueItemDto> EnqueueAsync(Guid documentId, Guid requestedByUserId, string createdBy)
    {
        var document = await _documentService.GetByIdAsync(documentId) ?? throw new InvalidOperationException("Belge bulunamadı.");

        // Enforces one active job per document: an existing Pending or Processing job makes this
        // call throw.
        var existing = await _uow.DocumentOcrJobs.FirstOrDefaultAsync(x =>
            x.DocumentId == documentId &&
            (x.Status == DocumentOcrJobStatus.Pending || x.Status == DocumentOcrJobStatus.Processing));

        if (existing != null)
            throw new InvalidOperationException("Bu belge için zaten aktif bir OCR işi bulunuyor.");

        var entity = new DocumentOcrJob
        {
            DocumentId = documentId,
            RequestedByUserId = requestedByUserId,
            Status = DocumentOcrJobStatus.Pending,
            CreatedBy = createdBy
        };

        await _uow.DocumentOcrJobs.AddAsync(entity);
        await _uow.SaveChangesAsync();

        // The DTO is built from the just-saved entity, so its completion, failure and attempt
        // fields carry the new job's initial values.
        var requestedBy = await _uow.Users.GetByIdAsync(requestedByUserId);
        return new DocumentOcrQueueItemDto(
            entity.Id,
            entity.DocumentId,
            document.DocumentNumber,
            document.Subject,
            entity.Status,
            requestedBy?.FullName ?? "Bilinmeyen kullanıcı",
            entity.CreatedDate,
            entity.CompletedAt,
            entity.FailureReason,
            entity.ExtractedText,
            document.SearchIndexStatus)
        {
            AttemptCount = entity.AttemptCount,
            NextAttemptAtUtc = entity.NextAttemptAtUtc
        };
    }

    public async Task<int> EnqueuePendingAsync(Guid requestedByUserId, string createdBy)
    {
        var candidates = await GetCandidatesAsync();
        var created = 0;

        // Each enqueue saves on its own, so if one throws, the jobs already created stay saved and
        // no count is returned.
        foreach (var candidate in candidates.Where(x => !x.HasActiveOcrJob))
        {
            await EnqueueAsync(candidate.DocumentId, requestedByUserId, createdBy);
            created++;
        }

        return created;
    }

    public async Task CompleteManualAsync(Guid jobId, string extractedText, string updatedBy)
    {
        // Blank or whitespace text is rejected before the job is even loaded.
        if (string.IsNullOrWhiteSpace(extractedText))
            throw new InvalidOperationException("Manuel OCR metni boş olamaz.");

        var entity = await _uow.DocumentOcrJobs.GetByIdAsync(jobId) ?? throw new InvalidOperationException("OCR işi bulunamadı.");
        // The job is marked Completed whatever its current status, and any earlier failure reason
        // is cleared.
        entity.Status = DocumentOcrJobStatus.Completed;
        entity.ExtractedText = extractedText.Trim();
        entity.CompletedAt = DateTime.UtcNow;
        entity.FailureReason = null;
        entity.UpdatedBy = updatedBy;
        _uow.DocumentOcrJobs.Update(entity);
        await _uow.SaveChangesAsync();
        // Reindexing runs only after the completed job has been saved.
        await _searchIndexService.ReindexAsync(entity.DocumentId, updatedBy);
    }

    public async Task CancelAsync(Guid jobId, string updatedBy)
    {
        var entity = await _uow.DocumentOcrJobs.GetByIdAsync(jobId) ?? throw new InvalidOperationException("OCR işi bulunamadı.");
        // Cancelling works from any status, and a Cancelled job no longer counts as active, so the
        // document can be enqueued again.
        entity.Status = DocumentOcrJobStatus.Cancelled;
        entity.UpdatedBy = updatedBy;
        // An existing completion time is kept; only an unset one is filled with the current UTC
        // time.
        entity.CompletedAt ??= DateTime.UtcNow;
        _uow.DocumentOcrJobs.Update(entity);
        await _uow.SaveChangesAsync();
    }
}
