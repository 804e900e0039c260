/*
 * Manages roles and their permission links through the unit of work. It builds list rows with user
 * and permission counts, and detail views that embed a grouped permission matrix. Create and
 * update first validate the name and permission ids, then save the role, then pass the ids to
 * SavePermissionsAsync. That method diffs the stored links against the request and calls the
 * permission service's invalidation for the role. Delete refuses system or protected-name roles
 * and roles still assigned directly or through a position. Every rule violation is raised as
 * InvalidOperationException.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class RoleService : IRoleService
{
    /// <summary>
    /// Only DeleteAsync consults this case-insensitive set, so a role with one of these names
    /// cannot be deleted even when IsSystem is false, while UpdateAsync still lets such a
    /// non-system role be renamed.
    /// </summary>
    private static readonly HashSet<string> ProtectedRoleNames = new(StringComparer.OrdinalIgnoreCase)
    {
        "Admin",
        "Amir",
        "Personel",
        "Arşiv"
    };

    private readonly IUnitOfWork _uow;
    private readonly IPermissionService _permissionService;

    public RoleService(IUnitOfWork uow, IPermissionService permissionService)
    {
        _uow = uow;
        _permissionService = permissionService;
    }

    public async Task<IEnumerable<RoleDto>> GetAllAsync()
    {
        var roles = (await _uow.Roles.GetAllAsync()).ToList();
        var userRoles = (await _uow.UserRoles.GetAllAsync()).ToList();
        var positionRoles = (await _uow.UserPositionRoles.GetAllAsync()).ToList();
        var rolePermissions = (await _uow.RolePermissions.GetAllAsync()).ToList();

        // A position role counts for the user who holds the position. Distinct guards against
        // duplicate rows and against the roles UserService mirrors onto the primary position, so a
        // user holding one role both ways counts once.
        var positionUserIds = (await _uow.UserPositions.GetAllAsync()).ToDictionary(x => x.Id, x => x.UserId);
        // Pairs come from direct assignments plus position roles mapped to their holder. Example:
        // role R given to user U directly and through U's position P yields (R,U) twice and counts
        // 1. Position roles whose position id is absent from the dictionary are skipped instead of
        // failing the lookup.
        var userCounts = userRoles
            .Select(x => (x.RoleId, x.UserId))
            .Concat(positionRoles
                .Where(x => positionUserIds.ContainsKey(x.UserPositionId))
                .Select(x => (x.RoleId, UserId: positionUserIds[x.UserPositionId])))
            .GroupBy(x => x.RoleId)
            .ToDictionary(x => x.Key, x => x.Select(y => y.UserId).Distinct().Count());

        // Distinct permission ids, so duplicate link rows for one permission count once; roles
        // with no links or no users fall back to 0 below.
        var permissionCounts = rolePermissions
            .GroupBy(x => x.RoleId)
            .ToDictionary(x => x.Key, x => x.Select(y => y.PermissionId).Distinct().Count());

        return roles
            .OrderBy(x => x.Name)
            .Select(role => new RoleDto(role.Id, role.Name, role.Description)
            {
                IsSystem = role.IsSystem,
                UserCount = userCounts.GetValueOrDefault(role.Id),
                PermissionCount = permissionCounts.TryGetValue(role.Id, out var permissionCount) ? permissionCount : 0
            })
            .ToList();
    }

    public async Task<RoleDetailDto?> GetByIdAsync(Guid id)
    {
        var role = await _uow.Roles.GetByIdAsync(id);
        // Unknown ids give null here, whereas update and delete throw.
        return role is null ? null : await MapRoleDetailAsync(role);
    }

    public async Task<RoleDetailDto> CreateAsync(CreateRoleDto dto, string createdBy)
    {
        var name = NormalizeRequired(dto.Name, "Rol adı zorunludur.");
        // Both checks run before anything is added, so a rejected request writes nothing.
        await EnsureRoleNameUniqueAsync(name);
        await ValidatePermissionIdsAsync(dto.PermissionIds);

        var role = new Ebys.Domain.Entities.Role
        {
            Name = name,
            Description = NormalizeOptional(dto.Description),
            IsSystem = false,
            CreatedBy = createdBy
        };

        await _uow.Roles.AddAsync(role);
        // The role and its links are stored in two separate saves, so a failure inside
        // SavePermissionsAsync leaves the new role stored without permissions.
        await _uow.SaveChangesAsync();

        await SavePermissionsAsync(role.Id, dto.PermissionIds, createdBy);
        // Re-reading through GetByIdAsync fills counts and the matrix; the null-forgiving operator
        // relies on the role just saved being found.
        return (await GetByIdAsync(role.Id))!;
    }

    public async Task<RoleDetailDto> UpdateAsync(UpdateRoleDto dto, string updatedBy)
    {
        var role = await _uow.Roles.GetByIdAsync(dto.Id)
                   ?? throw new InvalidOperationException("Rol bulunamadı.");

        var name = NormalizeRequired(dto.Name, "Rol adı zorunludur.");
        await EnsureRoleNameUniqueAsync(name, dto.Id);
        await ValidatePermissionIdsAsync(dto.PermissionIds);

        // Ordinal comparison is case-sensitive, so renaming system role "Admin" to "admin" is
        // rejected even though the uniqueness check above ignores case.
        if (role.IsSystem && !string.Equals(role.Name, name, StringComparison.Ordinal))
        {
            throw new InvalidOperationException("Sistem rollerinin adı değiştirilemez.");
        }

        // For system roles the check above already forces name to equal role.Name, so either
        // branch keeps the stored name; a blank description clears it to null.
        role.Name = role.IsSystem ? role.Name : name;
        role.Description = NormalizeOptional(dto.Description);
        role.UpdatedBy = updatedBy;

        _uow.Roles.Update(role);
        await _uow.SaveChangesAsync();

        // SavePermissionsAsync loads the role again and saves a second time, stamping UpdatedBy
        // once more.
        await SavePermissionsAsync(role.Id, dto.PermissionIds, updatedBy);
        return (await GetByIdAsync(role.Id))!;
    }

    public async Task DeleteAsync(Guid id, string deletedBy)
    {
        var role = await _uow.Roles.GetByIdAsync(id)
                   ?? throw new InvalidOperationException("Rol bulunamadı.");

        if (role.IsSystem || ProtectedRoleNames.Contains(role.Name))
        {
            throw new InvalidOperationException("Sistem rolleri silinemez.");
        }

        var hasUserAssignments = (await _uow.UserRoles.FindAsync(x => x.RoleId == id)).Any();
        // Position assignments are only queried when no direct assignment was found.
        var hasPositionAssignments = !hasUserAssignments && (await _uow.UserPositionRoles.FindAsync(x => x.RoleId == id)).Any();
        if (hasUserAssignments || hasPositionAssignments)
        {
            throw new InvalidOperationException("Kullanıcılara atanmış rol silinemez.");
        }

        // The links and the role go out in a single SaveChangesAsync; UpdatedBy is set on each
        // before Delete so the deleting user is on the entity when it is removed.
        var rolePermissions = await _uow.RolePermissions.FindAsync(x => x.RoleId == id);
        foreach (var rolePermission in rolePermissions)
        {
            rolePermission.UpdatedBy = deletedBy;
            _uow.RolePermissions.Delete(rolePermission);
        }

        role.UpdatedBy = deletedBy;
        _uow.Roles.Delete(role);
        await _uow.SaveChangesAsync();
        // Invalidation runs only after the save succeeded.
        await _permissionService.InvalidateRolePermissionsAsync(id);
    }

    public async Task<RolePermissionMatrixDto> GetPermissionMatrixAsync(Guid? roleId = null)
    {
        var permissions = (await _uow.Permissions.GetAllAsync())
            .OrderBy(x => x.GroupName)
            .ThenBy(x => x.SortOrder)
            .ThenBy(x => x.Name)
            .ToList();

        // Without a roleId the set is empty and every IsGranted comes out false, giving a blank
        // matrix.
        var selectedPermissionIds = roleId.HasValue
            ? (await _uow.RolePermissions.FindAsync(x => x.RoleId == roleId.Value))
                .Select(x => x.PermissionId)
                .ToHashSet()
            : [];

        // Groups are keyed on both GroupKey and GroupName, so two permissions sharing a key but
        // differing in name land in separate groups.
        var groups = permissions
            .GroupBy(x => new { x.GroupKey, x.GroupName })
            .OrderBy(x => x.Key.GroupName)
            .Select(group => new PermissionGroupDto(
                group.Key.GroupKey,
                group.Key.GroupName,
                group.OrderBy(x => x.SortOrder)
                    .ThenBy(x => x.Name)
                    .Select(permission => new PermissionDto(
                        permission.Id,
                        permission.Name,
                        permission.SystemName,
                        permission.GroupKey,
                        permission.GroupName,
                        permission.SortOrder)
                    {
                        Description = permission.Description,
                        IsSystem = permission.IsSystem,
                        IsGranted = selectedPermissionIds.Contains(permission.Id)
                    })
                    .ToList()))
            .ToList();

        return new RolePermissionMatrixDto(groups);
    }

    /// <summary>
    /// Being public, it re-checks the role and the ids itself even when CreateAsync or UpdateAsync
    /// already did.
    /// </summary>
    public async Task SavePermissionsAsync(Guid roleId, List<Guid> permissionIds, string updatedBy)
    {
        var role = await _uow.Roles.GetByIdAsync(roleId)
                   ?? throw new InvalidOperationException("Rol bulunamadı.");

        await ValidatePermissionIdsAsync(permissionIds);

        // A null list becomes empty and removes every link. Example: stored {A,B}, requested
        // {B,C}: A is deleted, C is added, B is left untouched.
        var requestedIds = (permissionIds ?? new List<Guid>()).Distinct().ToHashSet();
        var existing = (await _uow.RolePermissions.FindAsync(x => x.RoleId == roleId)).ToList();

        foreach (var item in existing.Where(x => !requestedIds.Contains(x.PermissionId)))
        {
            item.UpdatedBy = updatedBy;
            _uow.RolePermissions.Delete(item);
        }

        // Built from all stored rows, including ones just marked deleted; those are not requested,
        // so none is re-added.
        var existingIds = existing.Select(x => x.PermissionId).ToHashSet();
        foreach (var permissionId in requestedIds.Where(x => !existingIds.Contains(x)))
        {
            await _uow.RolePermissions.AddAsync(new Ebys.Domain.Entities.RolePermission
            {
                RoleId = roleId,
                PermissionId = permissionId,
                CreatedBy = updatedBy
            });
        }

        role.UpdatedBy = updatedBy;
        // The role stamp and all link changes are committed together in this one save.
        _uow.Roles.Update(role);
        await _uow.SaveChangesAsync();
        await _permissionService.InvalidateRolePermissionsAsync(roleId);
    }

    private async Task<RoleDetailDto> MapRoleDetailAsync(Ebys.Domain.Entities.Role role)
    {
        var matrix = await GetPermissionMatrixAsync(role.Id);
        // Granted ids come from the matrix, so a link to an id missing from the permissions table
        // is not counted here, while the list view counts raw link rows.
        var selectedPermissionIds = matrix.Groups
            .SelectMany(x => x.Permissions)
            .Where(x => x.IsGranted)
            .Select(x => x.Id)
            .ToList();

        var positionIds = (await _uow.UserPositionRoles.FindAsync(x => x.RoleId == role.Id))
            .Select(x => x.UserPositionId)
            .ToList();

        // The same union as the list: direct users plus holders of positions that carry the role,
        // each user counted once.
        var userCount = (await _uow.UserRoles.FindAsync(x => x.RoleId == role.Id))
            .Select(x => x.UserId)
            .Concat((await _uow.UserPositions.FindAsync(x => positionIds.Contains(x.Id))).Select(x => x.UserId))
            .Distinct()
            .Count();

        return new RoleDetailDto(role.Id, role.Name, role.Description)
        {
            IsSystem = role.IsSystem,
            UserCount = userCount,
            PermissionCount = selectedPermissionIds.Count,
            SelectedPermissionIds = selectedPermissionIds,
            PermissionMatrix = matrix
        };
    }

    private async Task EnsureRoleNameUniqueAsync(string name, Guid? currentRoleId = null)
    {
        // All roles are loaded and compared ignoring case; excluding currentRoleId lets an update
        // keep its own name, while "admin" still clashes with another role's "Admin".
        var roles = await _uow.Roles.GetAllAsync();
        if (roles.Any(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase) &&
                           (!currentRoleId.HasValue || x.Id != currentRoleId.Value)))
        {
            throw new InvalidOperationException("Bu rol adı zaten kullanımda.");
        }
    }

    private async Task ValidatePermissionIdsAsync(IEnumerable<Guid> permissionIds)
    {
        // Null or empty input passes without touching the database; duplicates are checked once.
        var ids = (permissionIds ?? Array.Empty<Guid>()).Distinct().ToList();
        if (ids.Count == 0)
        {
            return;
        }

        var allPermissionIds = (await _uow.Permissions.GetAllAsync()).Select(x => x.Id).ToHashSet();
        if (ids.Any(x => !allPermissionIds.Contains(x)))
        {
            throw new InvalidOperationException("Geçersiz yetki seçimi yapıldı.");
        }
    }

    private static string NormalizeRequired(string value, string errorMessage)
    {
        // Whitespace-only input is treated as missing and raises the caller's message.
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new InvalidOperationException(errorMessage);
        }

        return value.Trim();
    }

    /// <summary>
    /// Blank text is stored as null rather than as an empty or padded string.
    /// </summary>
    private static string? NormalizeOptional(string? value)
        => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
}
