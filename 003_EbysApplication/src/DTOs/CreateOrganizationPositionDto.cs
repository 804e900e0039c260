/*
 * Immutable create request for an organization position; the title and manager references are
 * optional.
 */
namespace Ebys.Application.DTOs;

public record CreateOrganizationPositionDto(
    string Code,
    string DisplayName,
    Guid DepartmentId,
    Guid? TitleId,
    Guid PositionId,
    Guid? ManagerOrganizationPositionId);
