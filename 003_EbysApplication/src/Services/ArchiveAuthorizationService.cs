/*
 * Decides whether a user holds an archive permission on a document, folder or folder group, and
 * lets authorized users create or update access grants. A check first resolves the caller's role
 * and department principals, then builds an inheritance chain from the resource upward through
 * parent folders and folder groups until inheritance is broken. Grants on each chain entry are
 * scanned in chain order, and the first one matching a principal and containing every requested
 * permission bit allows access. Changing a grant runs that check for ManagePermissions, then saves
 * the grant and an audit entry in one transaction.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;
using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public sealed class ArchiveAuthorizationService : IArchiveAuthorizationService
{
    private readonly IUnitOfWork _uow;
    private readonly IAuditService _audit;
    /// <summary>
    /// Optional; when null, principals come from userId alone and no position consistency check is
    /// made.
    /// </summary>
    private readonly IPositionContextAccessor? _positionContext;

    public ArchiveAuthorizationService(IUnitOfWork uow, IAuditService audit,
        IPositionContextAccessor? positionContext = null)
    {
        _uow = uow;
        _audit = audit;
        _positionContext = positionContext;
    }

    public async Task<bool> CanAsync(ArchiveResourceType resourceType, Guid resourceId, Guid userId,
        ArchivePermission permission, Guid? activeUserPositionId = null)
    {
        var principals = await ResolvePrincipalsAsync(userId, activeUserPositionId);
        var chain = await ResolveInheritanceChainAsync(resourceType, resourceId);
        foreach (var resource in chain)
        {
            // Grants are queried once per chain entry, so a deep folder chain costs one query per
            // level.
            var grants = await _uow.ArchiveAccessGrants.FindAsync(x => x.ResourceType == resource.ResourceType && x.ResourceId == resource.ResourceId);
            foreach (var grant in grants)
            {
                // A department grant matches the user's own departments, or any of their strict
                // descendants when IncludeSubDepartments is set, which loads every department for
                // each such grant.
                var matchesPrincipal = grant.PrincipalType switch
                {
                    ArchivePrincipalType.User => grant.PrincipalId == userId,
                    ArchivePrincipalType.Role => principals.RoleIds.Contains(grant.PrincipalId),
                    ArchivePrincipalType.Department => principals.DepartmentIds.Contains(grant.PrincipalId) ||
                        (grant.IncludeSubDepartments && await IsAncestorDepartmentAsync(grant.PrincipalId, principals.DepartmentIds)),
                    _ => false
                };
                // Every requested bit must be present, so a grant holding only some of the bits of
                // a combined request does not match.
                if (matchesPrincipal && (grant.Permissions & permission) == permission) return true;
            }
        }
        return false;
    }

    public async Task SetGrantAsync(ArchiveGrantDto grant, Guid userId, string actor, string? ipAddress = null)
    {
        // No active position id is passed, so the position context's current position applies when
        // a context exists.
        if (!await CanAsync(grant.ResourceType, grant.ResourceId, userId, ArchivePermission.ManagePermissions)) throw new UnauthorizedAccessException("Bu kaynağın yetkilerini yönetme izniniz yok.");
        await _uow.BeginTransactionAsync();
        try
        {
            // There is at most one grant per resource and principal pair here; an existing one has
            // its permissions replaced, not merged.
            var entity = await _uow.ArchiveAccessGrants.FirstOrDefaultAsync(x => x.ResourceType == grant.ResourceType && x.ResourceId == grant.ResourceId && x.PrincipalType == grant.PrincipalType && x.PrincipalId == grant.PrincipalId);
            if (entity is null)
            {
                entity = new ArchiveAccessGrant { ResourceType = grant.ResourceType, ResourceId = grant.ResourceId, PrincipalType = grant.PrincipalType, PrincipalId = grant.PrincipalId, Permissions = grant.Permissions, IncludeSubDepartments = grant.IncludeSubDepartments, CreatedBy = actor };
                await _uow.ArchiveAccessGrants.AddAsync(entity);
            }
            else { entity.Permissions = grant.Permissions; entity.IncludeSubDepartments = grant.IncludeSubDepartments; entity.UpdatedBy = actor; _uow.ArchiveAccessGrants.Update(entity); }
            await _uow.SaveChangesAsync();
            // Auditing happens inside the transaction, so an audit failure rolls back the grant
            // change too.
            await _audit.LogAsync("ArchiveGrantChanged", grant.ResourceType.ToString(), grant.ResourceId, "Success", userId, ipAddress, "Arşiv kaynak yetkisi güncellendi.", grant);
            await _uow.CommitAsync();
        }
        catch { await _uow.RollbackAsync(); throw; }
    }

    private async Task<(HashSet<Guid> RoleIds, HashSet<Guid> DepartmentIds)> ResolvePrincipalsAsync(Guid userId, Guid? activeUserPositionId)
    {
        var realUserId = userId;
        if (_positionContext is not null)
        {
            var current = await _positionContext.GetCurrentAsync();
            // A userId other than the context's effective user, or a position other than the
            // current one, yields empty role and department sets, leaving only direct User grants
            // able to match.
            if (current.EffectiveUserId != userId) return ([], []);
            activeUserPositionId ??= current.UserPositionId;
            if (activeUserPositionId != current.UserPositionId) return ([], []);
            // Direct roles are read for the real user, while positions below are still filtered by
            // userId.
            realUserId = current.RealUserId;
        }

        var now = DateTime.UtcNow;
        var roleIds = (await _uow.UserRoles.FindAsync(x => x.UserId == realUserId)).Select(x => x.RoleId).ToHashSet();
        // A position counts only if active and inside its time window, with a null end meaning
        // open-ended; a given activeUserPositionId narrows this to that one position.
        var positions = (await _uow.UserPositions.FindAsync(x => x.UserId == userId && x.Status == UserPositionStatus.Active && x.StartAtUtc <= now && (x.EndAtUtc == null || x.EndAtUtc > now) && (activeUserPositionId == null || x.Id == activeUserPositionId))).ToList();
        foreach (var positionRole in await _uow.UserPositionRoles.FindAsync(x => positions.Select(p => p.Id).Contains(x.UserPositionId))) roleIds.Add(positionRole.RoleId);
        var organizationPositionIds = positions.Select(x => x.OrganizationPositionId).ToHashSet();
        var departmentIds = (await _uow.OrganizationPositions.FindAsync(x => organizationPositionIds.Contains(x.Id))).Select(x => x.DepartmentId).ToHashSet();
        return (roleIds, departmentIds);
    }

    private async Task<bool> IsAncestorDepartmentAsync(Guid possibleAncestor, HashSet<Guid> userDepartmentIds)
    {
        var all = (await _uow.Departments.GetAllAsync()).ToDictionary(x => x.Id);
        foreach (var departmentId in userDepartmentIds)
        {
            var current = departmentId; var visited = new HashSet<Guid>();
            // Walks upward from each user department; the visited set stops on cyclic parent links
            // and a missing department ends the walk. The start department itself is never
            // compared, so only strict ancestors match.
            while (visited.Add(current) && all.TryGetValue(current, out var department))
            {
                if (department.ParentDepartmentId is null) break;
                if (department.ParentDepartmentId == possibleAncestor) return true;
                current = department.ParentDepartmentId.Value;
            }
        }
        return false;
    }

    private async Task<IReadOnlyList<(ArchiveResourceType ResourceType, Guid ResourceId)>> ResolveInheritanceChainAsync(ArchiveResourceType resourceType, Guid resourceId)
    {
        // The requested resource comes first, so its own grants are checked before any inherited
        // ones.
        var result = new List<(ArchiveResourceType, Guid)> { (resourceType, resourceId) };
        if (resourceType == ArchiveResourceType.Group)
        {
            await AppendGroupParentsAsync(result, resourceId);
            return result;
        }

        ArchiveFolder? folder;
        if (resourceType == ArchiveResourceType.Document)
        {
            var document = await _uow.ArchiveDocuments.GetByIdAsync(resourceId);
            // A missing document, or one that breaks inheritance, is checked against its own
            // grants only.
            if (document is null || document.BreakInheritance) return result;
            folder = await _uow.ArchiveFolders.GetByIdAsync(document.FolderId);
        }
        else folder = await _uow.ArchiveFolders.GetByIdAsync(resourceId);
        var visited = new HashSet<Guid>();
        // The visited set stops the walk if parent folder links form a cycle.
        while (folder is not null && visited.Add(folder.Id))
        {
            // Skips re-adding the starting folder when the request was for that folder itself.
            if (result[^1].Item2 != folder.Id) result.Add((ArchiveResourceType.Folder, folder.Id));
            if (folder.BreakInheritance) return result;
            // A root folder hands off to its folder group, whose parent groups are then appended.
            if (folder.ParentFolderId is null) { result.Add((ArchiveResourceType.Group, folder.FolderGroupId)); await AppendGroupParentsAsync(result, folder.FolderGroupId); return result; }
            folder = await _uow.ArchiveFolders.GetByIdAsync(folder.ParentFolderId.Value);
        }

        return result;
    }

    private async Task AppendGroupParentsAsync(List<(ArchiveResourceType ResourceType, Guid ResourceId)> result, Guid groupId)
    {
        var seen = new HashSet<Guid> { groupId };
        var group = await _uow.ArchiveFolderGroups.GetByIdAsync(groupId);
        // Each step adds a parent unless the current group is missing, breaks inheritance, has no
        // parent or repeats one; for groups A under B under C with no breaks, B then C are added.
        while (group is not null && !group.BreakInheritance && group.ParentFolderGroupId is { } parentId && seen.Add(parentId))
        {
            result.Add((ArchiveResourceType.Group, parentId));
            group = await _uow.ArchiveFolderGroups.GetByIdAsync(parentId);
        }
    }
}
