/*
 * Input for editing the department with Id; the manager position is optional.
 */
namespace Ebys.Application.DTOs;

public record UpdateDepartmentDto(
    Guid Id,
    string Name,
    string? Code,
    Guid? ParentDepartmentId,
    Guid? ManagerUserId,
    Guid? ManagerOrganizationPositionId = null);
