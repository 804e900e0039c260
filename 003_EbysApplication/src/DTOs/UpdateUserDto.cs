/*
 * Carries a full user edit: names, email, active flag, title, department and role ids.
 */
namespace Ebys.Application.DTOs;

public record UpdateUserDto(
    Guid Id,
    string FirstName,
    string LastName,
    string Email,
    bool IsActive,
    Guid? TitleId,
    Guid? DepartmentId,
    List<Guid> RoleIds,
    string? NamePrefix = null,
    string? PhoneNumber = null,
    string? NationalId = null)
{
    /// <summary>
    /// Sits outside the positional parameters, so it stays null unless set by an object initializer
    /// or a with-expression.
    /// </summary>
    public Guid? PositionId { get; init; }
}
