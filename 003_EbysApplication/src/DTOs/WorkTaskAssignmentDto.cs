using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Represents a worklist assignment, including its lifecycle data.
/// </summary>
public record WorkTaskAssignmentDto(
    Guid Id,
    Guid AssignedUserId,
    string AssignedUserDisplayName,
    CollaborationTargetType SourceType,
    string AssignmentSourceLabel,
    DateTime? CompletedAt)
{
    /// <summary>
    /// Gets a value indicating whether this work task has been completed.
    /// </summary>
    public bool IsCompleted => CompletedAt.HasValue;
}
