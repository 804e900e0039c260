namespace Ebys.Application.DTOs;

/// <summary>
/// One permission as shown in the role grid; GroupKey and SortOrder place it within its group, and
/// the record's value equality covers these positional members plus the init properties.
/// </summary>
public record PermissionDto(Guid Id, string Name, string SystemName, string GroupKey, string GroupName, int SortOrder)
{
    public string? Description { get; init; }
    public bool IsSystem { get; init; }

    /// <summary>Indicates whether the permission is granted to the current role.</summary>
    public bool IsGranted { get; init; }
}

/// <summary>Groups a collection of permissions under a shared <see cref="GroupKey"/> / <see cref="GroupName"/> label.</summary>
public record PermissionGroupDto(string GroupKey, string GroupName, List<PermissionDto> Permissions);

/// <summary>Full matrix of all permission groups.</summary>
public record RolePermissionMatrixDto(List<PermissionGroupDto> Groups);

/// <summary>Detailed view of a single role, including its current permission matrix and assigned IDs.</summary>
public record RoleDetailDto(Guid Id, string Name, string? Description)
{
    public bool IsSystem { get; init; }
    public int UserCount { get; init; }
    public int PermissionCount { get; init; }
    /// <summary>
    /// Starts empty rather than null, so a role with no selected permissions serialises as an empty
    /// list.
    /// </summary>
    public List<Guid> SelectedPermissionIds { get; init; } = [];
    /// <summary>
    /// Defaults to a matrix with no groups, so consumers can iterate Groups without a null check.
    /// </summary>
    public RolePermissionMatrixDto PermissionMatrix { get; init; } = new(new List<PermissionGroupDto>());
}
