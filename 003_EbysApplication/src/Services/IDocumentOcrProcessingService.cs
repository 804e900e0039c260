/*
 * Declares OCR processing of either one job by id or a batch of queued jobs; both forms return
 * result DTOs.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDocumentOcrProcessingService
{
    Task<DocumentOcrProcessingResultDto> ProcessJobAsync(
        Guid jobId,
        string updatedBy,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns a read-only list of result DTOs for a take count that the caller supplies.
    /// </summary>
    Task<IReadOnlyList<DocumentOcrProcessingResultDto>> ProcessQueuedAsync(
        int take,
        string updatedBy,
        CancellationToken cancellationToken = default);
}
