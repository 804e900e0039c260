using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// One routing step of a document to a target user, optionally through a department.
/// </summary>
public record DocumentRouteDto(
    Guid Id,
    Guid DocumentId,
    DocumentRouteType RouteType,
    DocumentRouteStatus Status,
    Guid TargetUserId,
    Guid? TargetDepartmentId,
    Guid? ParentRouteId,
    string? Note,
    DateTime? ActionDate,
    DateTime CreatedDate);
