/*
 * Input record for creating a user and its roles.
 */
namespace Ebys.Application.DTOs;

public record CreateUserDto(string FirstName, string LastName, string Email, string Password,
    Guid? TitleId, Guid? DepartmentId, List<Guid> RoleIds,
    string? NamePrefix, string? PhoneNumber, string? NationalId)
{
    /// <summary>
    /// Set only by object initializer, not constructor.
    /// </summary>
    public Guid? PositionId { get; init; }
}
