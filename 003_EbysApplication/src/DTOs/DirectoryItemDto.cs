/*
 * Immutable record holding one person's contact and organisational details.
 */
namespace Ebys.Application.DTOs;

public record DirectoryItemDto(
    Guid UserId,
    string FullName,
    string Email,
    string PhoneNumber,
    string DepartmentName,
    string TitleName,
    string PositionName);
