/*
 * Declares OCR queue administration: list candidate documents and jobs, enqueue one document or
 * all pending documents, complete a job with manually supplied text, or cancel a job.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDocumentOcrQueueService
{
    Task<IReadOnlyList<DocumentSearchAdminItemDto>> GetCandidatesAsync();
    Task<IReadOnlyList<DocumentOcrQueueItemDto>> GetJobsAsync();
    Task<DocumentOcrQueueItemDto> EnqueueAsync(
        Guid documentId,
        Guid requestedByUserId,
        string createdBy);
    /// <summary>
    /// Returns an int rather than queue item DTOs.
    /// </summary>
    Task<int> EnqueuePendingAsync(Guid requestedByUserId, string createdBy);
    Task CompleteManualAsync(Guid jobId, string extractedText, string updatedBy);
    Task CancelAsync(Guid jobId, string updatedBy);
}
