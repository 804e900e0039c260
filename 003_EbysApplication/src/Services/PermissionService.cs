using System.Security.Claims;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

/// <summary>
/// A user's permissions are the system names of the permissions granted to the roles the user holds
/// directly (UserRoles) and to the roles of the user's position assignments that are active right
/// now (UserPositionRoles). Sets are cached for the life of the scope and dropped by the
/// Invalidate calls.
/// </summary>
public class PermissionService : IPermissionService
{
    private readonly IUnitOfWork _uow;
    private readonly Dictionary<Guid, HashSet<string>> _cache = new();

    public PermissionService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    public async Task<HashSet<string>> GetPermissionsAsync(Guid userId, CancellationToken cancellationToken = default)
    {
        if (!_cache.TryGetValue(userId, out var permissions))
        {
            permissions = await LoadPermissionsAsync(userId);
            _cache[userId] = permissions;
        }

        // A copy, so a caller changing the returned set cannot change the cached one.
        return new HashSet<string>(permissions, StringComparer.OrdinalIgnoreCase);
    }

    public async Task<bool> HasPermissionAsync(Guid userId, string permission, CancellationToken cancellationToken = default)
    {
        if (userId == Guid.Empty || string.IsNullOrWhiteSpace(permission))
            return false;

        if (!_cache.TryGetValue(userId, out var permissions))
        {
            permissions = await LoadPermissionsAsync(userId);
            _cache[userId] = permissions;
        }

        return permissions.Contains(permission.Trim());
    }

    /// <summary>
    /// The user is the one named by the principal's NameIdentifier claim; a principal without a
    /// valid user id has no permission.
    /// </summary>
    public Task<bool> HasPermissionAsync(ClaimsPrincipal user, string permission, CancellationToken cancellationToken = default)
    {
        var value = user?.FindFirst(ClaimTypes.NameIdentifier)?.Value;
        return Guid.TryParse(value, out var userId)
            ? HasPermissionAsync(userId, permission, cancellationToken)
            : Task.FromResult(false);
    }

    public Task InvalidateUserPermissionsAsync(Guid userId)
    {
        _cache.Remove(userId);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Holders of a role come both from user roles and position roles, so the whole scope cache is
    /// dropped rather than worked out holder by holder.
    /// </summary>
    public Task InvalidateRolePermissionsAsync(Guid roleId)
    {
        _cache.Clear();
        return Task.CompletedTask;
    }

    private async Task<HashSet<string>> LoadPermissionsAsync(Guid userId)
    {
        var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var user = await _uow.Users.GetByIdAsync(userId);
        // A missing, deleted or inactive account holds no permission.
        if (user is null || user.IsDeleted || !user.IsActive)
            return result;

        var roleIds = (await _uow.UserRoles.FindAsync(x => x.UserId == userId && !x.IsDeleted))
            .Select(x => x.RoleId)
            .ToHashSet();

        // Position roles count only for assignments active now: Active status, started, and
        // open-ended or ending later.
        var now = DateTime.UtcNow;
        var activeUserPositionIds = (await _uow.UserPositions.FindAsync(x =>
                x.UserId == userId && !x.IsDeleted
                && x.Status == UserPositionStatus.Active
                && x.StartAtUtc <= now
                && (x.EndAtUtc == null || x.EndAtUtc > now)))
            .Select(x => x.Id)
            .ToList();
        if (activeUserPositionIds.Count > 0)
        {
            foreach (var positionRole in await _uow.UserPositionRoles.FindAsync(x => activeUserPositionIds.Contains(x.UserPositionId) && !x.IsDeleted))
                roleIds.Add(positionRole.RoleId);
        }

        if (roleIds.Count == 0)
            return result;

        var activeRoleIds = (await _uow.Roles.FindAsync(x => roleIds.Contains(x.Id) && !x.IsDeleted))
            .Select(x => x.Id)
            .ToList();
        var permissionIds = (await _uow.RolePermissions.FindAsync(x => activeRoleIds.Contains(x.RoleId) && !x.IsDeleted))
            .Select(x => x.PermissionId)
            .Distinct()
            .ToList();
        if (permissionIds.Count == 0)
            return result;

        foreach (var permission in await _uow.Permissions.FindAsync(x => permissionIds.Contains(x.Id) && !x.IsDeleted))
        {
            if (!string.IsNullOrWhiteSpace(permission.SystemName))
                result.Add(permission.SystemName.Trim());
        }

        return result;
    }
}
