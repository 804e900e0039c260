namespace Ebys.Application.DTOs;

/// <summary>
/// A null parent creates a root department.
/// </summary>
public record CreateDepartmentDto(
    string Name,
    string? Code,
    Guid? ParentDepartmentId,
    Guid? ManagerUserId,
    Guid? ManagerOrganizationPositionId = null);
