/*
 * Declares queuing a document for a scheduled UTC time and a pass over due entries that returns an
 * int.
 */
namespace Ebys.Application.Services;

public interface IDocumentWorkflowScheduleService
{
    Task QueueAsync(
        Guid documentId,
        Guid requestedByUserId,
        DateTime scheduledForUtc,
        string performedBy);

    Task<int> ProcessDueAsync(
        string performedBy,
        CancellationToken cancellationToken = default);
}
