/*
 * Declares records for reading a role and for create and update requests that carry lists of
 * permission IDs.
 */
namespace Ebys.Application.DTOs;

public record RoleDto(
    Guid Id,
    string Name,
    string Description)
{
    /// <summary>
    /// These init-only members sit outside the positional constructor, so callers set them with an
    /// object initializer.
    /// </summary>
    public bool IsSystem { get; init; }
    public int UserCount { get; init; }
    public int PermissionCount { get; init; }
}

public record CreateRoleDto(
    string Name,
    string Description,
    List<Guid> PermissionIds);

public record UpdateRoleDto(
    Guid Id,
    string Name,
    string Description,
    List<Guid> PermissionIds);
