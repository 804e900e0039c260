using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Either DepartmentId or UserId may be null; which one identifies the target is not fixed by this
/// record, so DisplayText carries the readable label.
/// </summary>
public record DocumentRouteTargetDto(
    Guid Id,
    Guid? DepartmentId,
    Guid? UserId,
    DocumentRouteType RouteType,
    string DisplayText,
    int Order)
{
    /// <summary>
    /// Init-only extras outside the positional constructor, so construction can leave them null.
    /// </summary>
    public string? DepartmentName { get; init; }
    public string? UserFullName { get; init; }

    /// <summary>
    /// Route status.
    /// </summary>
    public DocumentRouteStatus Status { get; init; }

    /// <summary>
    /// Approval/rejection date.
    /// </summary>
    public DateTime? ActionDate { get; init; }

    /// <summary>
    /// If this is a subroute, the parent route's Id.
    /// </summary>
    public Guid? ParentRouteId { get; init; }
}
