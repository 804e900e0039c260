/*
 * Read-only view of an organization position that pairs each referenced id with its name; the
 * title and manager names are nullable like their ids.
 */
namespace Ebys.Application.DTOs;

public record OrganizationPositionDto(
    Guid Id,
    string Code,
    string DisplayName,
    Guid DepartmentId,
    string DepartmentName,
    Guid? TitleId,
    string? TitleName,
    Guid PositionId,
    string PositionName,
    Guid? ManagerOrganizationPositionId,
    string? ManagerPositionName,
    bool IsActive);
