/*
 * Summarizes one user's assignment to an organization position, with enum-typed assignment type
 * and status, a UTC start and an optional end.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record UserPositionSummaryDto(
    Guid Id,
    Guid UserId,
    string UserName,
    string OrganizationPositionName,
    string DepartmentName,
    string? TitleName,
    string PositionName,
    UserPositionAssignmentType AssignmentType,
    bool IsPrimary,
    DateTime StartAtUtc,
    DateTime? EndAtUtc,
    UserPositionStatus Status,
    Guid? ApprovalDocumentId)
{
    /// <summary>
    /// These init-only extras default to an empty string, so they are never null when unset, unlike
    /// Description.
    /// </summary>
    public string PrimaryPositionName { get; init; } = string.Empty;
    public string Reason { get; init; } = string.Empty;
    public string? Description { get; init; }
}
