/*
 * Declares one processing pass that receives the current time as a UTC DateTime parameter and
 * returns an int.
 */
namespace Ebys.Application.Services;

public interface IDocumentDeadlineNotificationService
{
    Task<int> ProcessAsync(
        DateTime utcNow,
        CancellationToken cancellationToken = default);
}
