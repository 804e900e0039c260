/*
 * Declares work tasks: lists of assigned and created tasks, a short pending summary, create,
 * complete and recurring generation.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ITaskService
{
    Task<IReadOnlyList<WorkTaskDto>> GetAssignedAsync(Guid userId);
    Task<IReadOnlyList<WorkTaskDto>> GetCreatedAsync(Guid userId);
    /// <summary>
    /// Returns at most take pending tasks; take defaults to 5.
    /// </summary>
    Task<IReadOnlyList<WorkTaskDto>> GetPendingSummaryAsync(Guid userId, int take = 5);
    Task<WorkTaskDto> CreateAsync(CreateWorkTaskDto dto, Guid createdByUserId, string createdBy);
    Task MarkCompletedAsync(Guid assignmentId, Guid userId, string updatedBy);
    /// <summary>
    /// The caller supplies utcNow rather than the method reading a clock. The method returns an
    /// int.
    /// </summary>
    Task<int> GenerateRecurringAsync(DateTime utcNow, string createdBy, CancellationToken cancellationToken = default);
}
