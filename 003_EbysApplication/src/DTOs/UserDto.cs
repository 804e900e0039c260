/*
 * Read model of a user, carrying names and identifiers of title, department, position and roles.
 */
namespace Ebys.Application.DTOs;

public record UserDto(
    Guid Id,
    string FirstName,
    string LastName,
    string Email,
    bool IsActive,
    string TitleName,
    string DepartmentName,
    List<string> Roles)
{
    /// <summary>
    /// Empty, not null, when no initializer sets it.
    /// </summary>
    public string DisplayName { get; init; } = string.Empty;
    public string? NamePrefix { get; init; }
    public string? PhoneNumber { get; init; }
    public string? NationalId { get; init; }
    public string? PositionName { get; init; }
    public Guid? TitleId { get; init; }
    public Guid? PositionId { get; init; }
    public Guid? DepartmentId { get; init; }
    /// <summary>
    /// Empty list unless an initializer sets it.
    /// </summary>
    public List<Guid> RoleIds { get; init; } = [];
}
