/*
 * Declares permission checks for a user. A check can start from a user id or from a claims
 * principal. The set form returns all permission names for the user.
 */
using System.Security.Claims;

namespace Ebys.Application.Services;

public interface IPermissionService
{
    Task<HashSet<string>> GetPermissionsAsync(Guid userId, CancellationToken cancellationToken = default);
    Task<bool> HasPermissionAsync(Guid userId, string permission, CancellationToken cancellationToken = default);
    Task<bool> HasPermissionAsync(ClaimsPrincipal user, string permission, CancellationToken cancellationToken = default);
    /// <summary>
    /// The invalidate methods take a user or a role id, so stored permission data for that user or
    /// role can be dropped after it changes.
    /// </summary>
    Task InvalidateUserPermissionsAsync(Guid userId);
    Task InvalidateRolePermissionsAsync(Guid roleId);
}
