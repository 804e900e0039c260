/*
 * Builds the archive hierarchy a user may see, and creates, moves and deletes folder groups and
 * folders. The hierarchy is a department tree of units, paged folder groups per department, and a
 * folder explorer with breadcrumbs and paged documents. The list reads ask
 * `authorization.CanAsync` for Read on each folder group before including it. Writes check
 * permissions, validate input, then save and write an audit entry inside one `uow` transaction,
 * rolling back and rethrowing on any exception. Folder and group trees are walked upward by parent
 * id with a visited set, so a parent cycle ends the walk instead of looping forever. Page inputs
 * pass through `NormalizePage` before `Skip`/`Take`.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using System.Linq.Expressions;

namespace Ebys.Application.Services;

public sealed class ArchiveHierarchyService(
    IUnitOfWork uow,
    IArchiveAuthorizationService authorization,
    IAuditService audit,
    IPermissionService permissions) : IArchiveHierarchyService
{
    /// <summary>
    /// A department becomes visible when it owns a folder group the user can read, and all of its
    /// ancestors are added so the tree stays connected. Holding `Archive.Manage` makes every
    /// department visible. The result is a tree rooted at the departments without a parent.
    /// </summary>
    public async Task<IReadOnlyList<ArchiveUnitDto>> GetAccessibleUnitsAsync(
        Guid userId,
        Guid? activeUserPositionId = null)
    {
        // Loads every folder group and makes one authorization call per group, whatever its
        // department.
        var groups = (await uow.ArchiveFolderGroups.GetAllAsync()).ToList();
        var accessibleDepartmentIds = new HashSet<Guid>();
        foreach (var group in groups)
            if (await authorization.CanAsync(ArchiveResourceType.FolderGroup, group.Id,
                userId, ArchivePermission.Read, activeUserPositionId))
                accessibleDepartmentIds.Add(group.DepartmentId);

        var departments = (await uow.Departments.GetAllAsync()).ToList();
        // Top-level departments are keyed under `Guid.Empty`, so `BuildUnits(Guid.Empty, ...)`
        // starts at the roots; siblings are sorted by name.
        var byParent = departments.GroupBy(x => x.ParentDepartmentId ?? Guid.Empty)
            .ToDictionary(x => x.Key, x => x.OrderBy(d => d.Name).ToList());
        var visible = new HashSet<Guid>(accessibleDepartmentIds);
        if (await permissions.HasPermissionAsync(userId, "Archive.Manage"))
            visible.UnionWith(departments.Select(x => x.Id));

        // Walks up from each accessible department, adding parents until `visible.Add` returns
        // false. The walk stops at a parent already added, by an earlier walk or by a cycle.
        // Example: group in A, A under B, B under root C, so B and C are added.
        foreach (var departmentId in accessibleDepartmentIds)
        {
            var current = departments.FirstOrDefault(x => x.Id == departmentId);
            while (current?.ParentDepartmentId is { } parentId &&
                   visible.Add(parentId))
                current = departments.FirstOrDefault(x => x.Id == parentId);
        }

        // Only departments reachable from the roots are returned; one whose parent id points to a
        // department not in the list is never reached.
        return BuildUnits(Guid.Empty, byParent, visible);
    }

    /// <summary>
    /// Returns all folder groups of one department, at any nesting level, since the filter is only
    /// by department. Paging is applied after the Read check, so the total counts only accessible
    /// groups.
    /// </summary>
    public async Task<ArchivePageDto<ArchiveFolderGroupDto>> GetFolderGroupsAsync(
        Guid departmentId, Guid userId, int page, int pageSize)
    {
        (page, pageSize) = NormalizePage(page, pageSize);
        var groups = (await uow.ArchiveFolderGroups.FindAsync(x => x.DepartmentId == departmentId))
            .OrderBy(x => x.Name).ToList();

        var accessible = new List<ArchiveFolderGroup>();
        foreach (var group in groups)
            if (await authorization.CanAsync(ArchiveResourceType.FolderGroup, group.Id,
                userId, ArchivePermission.Read))
                accessible.Add(group);

        // Example: page 3 with size 20 skips 40 and takes up to 20. A page past the end yields no
        // items but still reports the full count.
        var items = accessible.Skip((page - 1) * pageSize).Take(pageSize)
            .Select(Map).ToList();
        return new ArchivePageDto<ArchiveFolderGroupDto>(items, page, pageSize, accessible.Count);
    }

    /// <summary>
    /// Shows one level of the archive: breadcrumbs, the child folders, and a page of documents.
    /// Returns null when no id is given, Read is denied, or the folder or group is missing, so
    /// callers cannot tell these cases apart.
    /// </summary>
    public async Task<ArchiveExplorerDto?> ExploreAsync(
        Guid? folderGroupId,
        Guid? folderId,
        Guid userId,
        int page,
        int pageSize)
    {
        if (folderGroupId is null && folderId is null) return null;
        (page, pageSize) = NormalizePage(page, pageSize);
        ArchiveFolderGroup? group;
        ArchiveFolder? currentFolder = null;
        // When a folder id is given, `folderGroupId` is ignored and the group is taken from the
        // folder itself.
        if (folderId is not null)
        {
            if (!await authorization.CanAsync(
                    ArchiveResourceType.Folder,
                    folderId.Value,
                    userId,
                    ArchivePermission.Read)) return null;
            currentFolder = await uow.ArchiveFolders.GetByIdAsync(folderId.Value);
            if (currentFolder is null) return null;
            group = await uow.ArchiveFolderGroups.GetByIdAsync(currentFolder.FolderGroupId);
        }
        else
        {
            if (!await authorization.CanAsync(
                    ArchiveResourceType.FolderGroup,
                    folderGroupId!.Value,
                    userId,
                    ArchivePermission.Read)) return null;
            group = await uow.ArchiveFolderGroups.GetByIdAsync(folderGroupId!.Value);
        }

        if (group is null) return null;
        var breadcrumbs = await BuildBreadcrumbsAsync(group, currentFolder);

        // Immediate children only: with no current folder this lists the group's root folders,
        // whose `ParentFolderId` is null.
        var folders = (await uow.ArchiveFolders.FindAsync(
                    x => x.FolderGroupId == group.Id &&
                         x.ParentFolderId == (currentFolder == null ? default(Guid?) : currentFolder.Id)))
            .OrderBy(x => x.Name)
            .Select(Map)
            .ToList();

        // Documents exist only inside a folder, so the group level shows none. They are ordered
        // newest first by `DocumentDate`, falling back to `CreatedDate`.
        var allDocuments = currentFolder is null
            ? new List<ArchiveDocument>()
            : (await uow.ArchiveDocuments.FindAsync(x => x.FolderId == currentFolder.Id))
                .OrderByDescending(x => x.DocumentDate ?? x.CreatedDate)
                .ToList();

        var documents = new List<ArchiveDocumentDto>();
        // Only the requested page is mapped, because each document costs several lookups in
        // `MapDocumentAsync`.
        foreach (var document in allDocuments.Skip((page - 1) * pageSize).Take(pageSize))
            documents.Add(await MapDocumentAsync(document));

        return new ArchiveExplorerDto(
            breadcrumbs,
            folders,
            new ArchivePageDto<ArchiveDocumentDto>(documents, page, pageSize, allDocuments.Count));
    }

    /// <summary>
    /// Requires the global `Archive.Manage` permission. A nested group also needs Manage on its
    /// parent, and must belong to the parent's department.
    /// </summary>
    public async Task<ArchiveFolderGroupDto> CreateFolderGroupAsync(
        CreateArchiveFolderGroupDto dto,
        Guid userId,
        string actor,
        string? ipAddress = null)
    {
        if (!await permissions.HasPermissionAsync(userId, "Archive.Manage"))
            throw new UnauthorizedAccessException("Arşivi yönetme izniniz yok.");
        if (dto.ParentFolderGroupId is { } parentId)
        {
            var parent = await uow.ArchiveFolderGroups.GetByIdAsync(parentId) ??
                throw new InvalidOperationException("Üst klasör grubu bulunamadı.");
            if (!await authorization.CanAsync(
                ArchiveResourceType.FolderGroup,
                parentId,
                userId,
                ArchivePermission.Manage))
                throw new UnauthorizedAccessException("Üst klasör grubunu yönetme izniniz yok.");
            if (dto.DepartmentId != parent.DepartmentId)
                throw new InvalidOperationException("Alt grup aynı birime bağlı olmalıdır.");
        }

        // A schema id is checked only when one is supplied; null leaves the group without a
        // default.
        if (dto.DefaultMetadataSchemaId is { } schemaId && await uow.DynamicSchemas.GetByIdAsync(schemaId) is null)
            throw new InvalidOperationException("Alan şeması bulunamadı.");

        if (await uow.Departments.GetByIdAsync(dto.DepartmentId) is null)
            throw new InvalidOperationException("Birim bulunamadı.");
        // Codes are compared trimmed and case-insensitively across every group in the department,
        // regardless of parent. This check runs before the transaction begins.
        if ((await uow.ArchiveFolderGroups.FindAsync(
                x => x.DepartmentId == dto.DepartmentId))
            .Any(x => string.Equals(x.Code, dto.Code.Trim(), StringComparison.OrdinalIgnoreCase)))
            throw new InvalidOperationException("Bu birimde aynı kodla bir klasör grubu zaten var.");
        // `Require` trims and limits length, so "  AB " is stored as "AB"; a blank description
        // becomes null.
        var entity = new ArchiveFolderGroup
        {
            ParentFolderGroupId = dto.ParentFolderGroupId,
            DefaultMetadataSchemaId = dto.DefaultMetadataSchemaId,
            DepartmentId = dto.DepartmentId,
            Code = Require(dto.Code, "Klasör grubu kodu", 100),
            Name = Require(dto.Name, "Klasör grubu adı", 300),
            Description = Normalize(dto.Description),
            CreatedBy = actor
        };
        await uow.BeginTransactionAsync();
        try
        {
            await uow.ArchiveFolderGroups.AddAsync(entity);
            // The creator receives a FullControl grant on the new group, saved in the same
            // transaction as the group itself.
            await uow.ArchiveAccessGrants.AddAsync(new ArchiveAccessGrant
            {
                ResourceType = ArchiveResourceType.FolderGroup,
                ResourceId = entity.Id,
                PrincipalType = ArchivePrincipalType.User,
                PrincipalId = userId,
                Permissions = ArchivePermission.FullControl,
                CreatedBy = actor
            });
            await uow.SaveChangesAsync();
            // The audit entry is written before commit, so an audit failure rolls back the group
            // and its grant.
            await audit.LogAsync("ArchiveFolderGroupCreated", "ArchiveFolderGroup",
                entity.Id, "Success", userId, ipAddress, $"{entity.Name} klasör grubu oluşturuldu.");
            await uow.CommitAsync();
            return Map(entity);
        }
        catch
        {
            await uow.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Needs Manage on the folder group, and Manage on the parent folder when nesting. The parent
    /// must belong to the same group.
    /// </summary>
    public async Task<ArchiveFolderDto> CreateFolderAsync(
        CreateArchiveFolderDto dto,
        Guid userId,
        string actor,
        string? ipAddress = null)
    {
        if (!await authorization.CanAsync(
            ArchiveResourceType.FolderGroup,
            dto.FolderGroupId,
            userId,
            ArchivePermission.Manage))
            throw new UnauthorizedAccessException(
                "Bu klasör grubunda klasör oluşturma izniniz yok.");

        if (dto.ParentFolderId is { } parentId)
        {
            var parent = await uow.ArchiveFolders.GetByIdAsync(parentId);
            if (parent is null || parent.FolderGroupId != dto.FolderGroupId)
                throw new InvalidOperationException("Üst klasör aynı klasör grubunda olmalıdır.");
            if (!await authorization.CanAsync(
                ArchiveResourceType.Folder,
                parent.Id,
                userId,
                ArchivePermission.Manage))
                throw new UnauthorizedAccessException(
                    "Üst klasörde oluşturma izniniz yok.");
        }

        // Codes must be unique only among siblings, meaning the same group and the same parent,
        // compared trimmed and case-insensitively; the same code may appear at other levels.
        if ((await uow.ArchiveFolders.FindAsync(
                x => x.FolderGroupId == dto.FolderGroupId &&
                     x.ParentFolderId == dto.ParentFolderId))
            .Any(x => string.Equals(x.Code, dto.Code.Trim(),
                StringComparison.OrdinalIgnoreCase)))
            throw new InvalidOperationException("Aynı düzeyde bu klasör kodu zaten kullanılıyor.");

        // The folder takes the default schema of the nearest group, its own or an ancestor, that
        // has one.
        var entity = new ArchiveFolder
        {
            MetadataSchemaId = await ResolveGroupSchemaAsync(uow, dto.FolderGroupId),
            FolderGroupId = dto.FolderGroupId,
            ParentFolderId = dto.ParentFolderId,
            Code = Require(dto.Code, "Klasör kodu", 100),
            Name = Require(dto.Name, "Klasör adı", 300),
            Description = Normalize(dto.Description),
            CreatedBy = actor
        };
        await MutateWithAuditAsync("ArchiveFolderCreated", entity.Id, userId, ipAddress,
            $"{entity.Name} klasörü oluşturuldu.",
            async () => await uow.ArchiveFolders.AddAsync(entity));
        return Map(entity);
    }

    /// <summary>
    /// Reparents a folder within its group. It needs Move on the folder and an ETag matching the
    /// current `RowVersion`. A null `ParentFolderId` moves the folder to the group root, where only
    /// the Move check applies.
    /// </summary>
    public async Task<ArchiveFolderDto> MoveFolderAsync(
        Guid id,
        MoveArchiveFolderDto dto,
        Guid userId,
        string actor,
        string? ipAddress = null)
    {
        var folder = await uow.ArchiveFolders.GetByIdAsync(id) ??
            throw new InvalidOperationException("Klasör bulunamadı.");
        if (!await authorization.CanAsync(
            ArchiveResourceType.Folder,
            id,
            userId,
            ArchivePermission.Move))
            throw new UnauthorizedAccessException("Klasörü taşıma izniniz yok.");
        ArchiveEtags.EnsureMatches(folder.RowVersion, dto.ETag);
        // Catches the direct self-parent case; deeper cycles are caught by `IsDescendantAsync`,
        // which does not detect this one.
        if (dto.ParentFolderId == id)
            throw new InvalidOperationException("Klasör kendi altına taşınamaz.");
        if (dto.ParentFolderId is { } targetId)
        {
            var target = await uow.ArchiveFolders.GetByIdAsync(targetId) ??
                throw new InvalidOperationException("Hedef klasör bulunamadı.");
            if (target.FolderGroupId != folder.FolderGroupId)
                throw new InvalidOperationException(
                    "Klasörler farklı klasör grupları arasında taşınamaz.");
            if (!await authorization.CanAsync(
                ArchiveResourceType.Folder,
                target.Id,
                userId,
                ArchivePermission.Manage))
                throw new UnauthorizedAccessException(
                    "Hedef klasörü yönetme izniniz yok.");
            // Example: moving A under C, where C's parent is B and B's parent is A, finds A in C's
            // chain and is rejected.
            if (await IsDescendantAsync(target.Id, folder.Id))
                throw new InvalidOperationException(
                    "Klasör kendi alt klasörüne taşınamaz.");
        }

        folder.ParentFolderId = dto.ParentFolderId;
        folder.UpdatedBy = actor;
        await MutateWithAuditAsync("ArchiveFolderMoved", folder.Id, userId, ipAddress,
            $"{folder.Name} klasörü taşındı.", () =>
            {
                uow.ArchiveFolders.Update(folder);
                return Task.CompletedTask;
            });
        return Map(folder);
    }

    /// <summary>
    /// Deletes only empty folders: any subfolder or document blocks it. The ETag is checked before
    /// the emptiness test.
    /// </summary>
    public async Task DeleteFolderAsync(
        Guid id,
        Guid userId,
        string actor,
        string? etag,
        string? ipAddress = null)
    {
        var folder = await uow.ArchiveFolders.GetByIdAsync(id) ??
            throw new InvalidOperationException("Klasör bulunamadı.");
        if (!await authorization.CanAsync(
            ArchiveResourceType.Folder,
            id,
            userId,
            ArchivePermission.Manage))
            throw new UnauthorizedAccessException("Klasörü silme izniniz yok.");
        ArchiveEtags.EnsureMatches(folder.RowVersion, etag);
        bool hasChildren = (await uow.ArchiveFolders.FindAsync(x => x.ParentFolderId == id))
                .Any() ||
            (await uow.ArchiveDocuments.FindAsync(x => x.FolderId == id)).Any();
        if (hasChildren)
            throw new InvalidOperationException("Dolu klasör silinemez.");
        folder.UpdatedBy = actor;
        await MutateWithAuditAsync("ArchiveFolderDeleted", id, userId, ipAddress,
            $"{folder.Name} klasörü silindi.", () =>
            {
                uow.ArchiveFolders.Delete(folder);
                return Task.CompletedTask;
            });
    }

    /// <summary>
    /// Runs the mutation, saves, audits, then commits, in that order, so the saved change and its
    /// audit entry succeed or fail together. The audit entity type is fixed to "ArchiveFolder".
    /// </summary>
    private async Task MutateWithAuditAsync(
        string action,
        Guid id,
        Guid userId,
        string? ipAddress,
        string description,
        Func<Task> mutation)
    {
        await uow.BeginTransactionAsync();
        try
        {
            await mutation();
            await uow.SaveChangesAsync();
            await audit.LogAsync(action, "ArchiveFolder", id, "Success", userId, ipAddress,
                description);
            await uow.CommitAsync();
        }
        catch
        {
            await uow.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Walks up the parents of `candidateId` and returns true when one of them has `ancestorId` as
    /// its parent. A candidate equal to the ancestor is not itself reported. A cycle or missing
    /// folder ends the walk with false.
    /// </summary>
    private async Task<bool> IsDescendantAsync(Guid candidateId, Guid ancestorId)
    {
        var visited = new HashSet<Guid>();
        ArchiveFolder? current = await uow.ArchiveFolders.GetByIdAsync(candidateId);
        while (current is not null && visited.Add(current.Id))
        {
            if (current.ParentFolderId == ancestorId) return true;
            current = current.ParentFolderId is { } parentId
                ? await uow.ArchiveFolders.GetByIdAsync(parentId) : null;
        }

        return false;
    }

    /// <summary>
    /// Starts with the group, then lists folders from the root down to the current one. The stack
    /// reverses the upward walk. Example: C in B in A gives group, A, B, C.
    /// </summary>
    private async Task<IReadOnlyList<ArchiveBreadcrumbDto>> BuildBreadcrumbsAsync(
        ArchiveFolderGroup group, ArchiveFolder? folder)
    {
        var result = new List<ArchiveBreadcrumbDto> { new(group.Id, group.Name, "FolderGroup") };
        var path = new Stack<ArchiveFolder>();
        var visited = new HashSet<Guid>();
        while (folder is not null && visited.Add(folder.Id))
        {
            path.Push(folder);
            folder = folder.ParentFolderId is { } parentId
                ? await uow.ArchiveFolders.GetByIdAsync(parentId) : null;
        }

        result.AddRange(path.Select(x => new ArchiveBreadcrumbDto(x.Id, x.Name, "Folder")));
        return result;
    }

    /// <summary>
    /// Takes the first EBYS link found and the file marked primary, or else the lowest `Order`.
    /// Descending `IsPrimary` puts true first. Link id and storage status are null when there is no
    /// link or file.
    /// </summary>
    private async Task<ArchiveDocumentDto> MapDocumentAsync(ArchiveDocument document)
    {
        var link = await uow.ArchiveDocumentEbysLinks.FirstOrDefaultAsync(
            x => x.ArchiveDocumentId == document.Id);
        var primaryFile = (await uow.ArchiveDocumentFiles.FindAsync(
                x => x.ArchiveDocumentId == document.Id))
            .OrderByDescending(x => x.IsPrimary).ThenBy(x => x.Order)
            .FirstOrDefault();
        var stored = primaryFile is null
            ? null
            : await uow.StoredFileObjects.GetByIdAsync(primaryFile.StoredFileObjectId);
        return new ArchiveDocumentDto(
            document.Id,
            document.FolderId,
            document.DocumentTypeId,
            document.Number,
            document.Title,
            document.DocumentDate,
            document.SourceType,
            document.Status,
            link?.EbysDocumentId,
            stored?.Status,
            ArchiveEtags.ToETag(document.RowVersion));
    }

    /// <summary>
    /// Recursively builds children of `parentId`, descending only into visible departments, so a
    /// hidden department's whole subtree is left out; a leaf gets an empty list.
    /// </summary>
    private static IReadOnlyList<ArchiveUnitDto> BuildUnits(
        Guid parentId,
        IReadOnlyDictionary<Guid, List<Domain.Entities.Department>> byParent,
        HashSet<Guid> visible)
        => byParent.TryGetValue(parentId, out var children)
            ? children.Where(x => visible.Contains(x.Id))
                .Select(x => new ArchiveUnitDto(x.Id, x.Name, x.Code, x.ParentDepartmentId,
                    BuildUnits(x.Id, byParent, visible)))
                .ToList()
            : [];

    private static ArchiveFolderGroupDto Map(ArchiveFolderGroup x) => new(
        x.Id, x.DepartmentId, x.Code, x.Name, x.Description, ArchiveEtags.ToETag(x.RowVersion),
        x.ParentFolderGroupId, x.DefaultMetadataSchemaId);

    /// <summary>
    /// Returns the default schema of the group or its nearest ancestor that has one. It gives null
    /// when none is set, a group is missing, or a cycle is met.
    /// </summary>
    internal static async Task<Guid?> ResolveGroupSchemaAsync(IUnitOfWork uow, Guid groupId)
    {
        var seen = new HashSet<Guid>();
        var group = await uow.ArchiveFolderGroups.GetByIdAsync(groupId);
        while (group is not null && seen.Add(group.Id))
        {
            if (group.DefaultMetadataSchemaId is not null)
                return group.DefaultMetadataSchemaId;
            group = group.ParentFolderGroupId is { } parentId
                ? await uow.ArchiveFolderGroups.GetByIdAsync(parentId) : null;
        }

        return null;
    }

    private static ArchiveFolderDto Map(ArchiveFolder x) => new(
        x.Id, x.FolderGroupId, x.ParentFolderId, x.Code, x.Name, x.Description,
        ArchiveEtags.ToETag(x.RowVersion));

    /// <summary>
    /// Example: page 0 becomes 1, pageSize 500 becomes 100, and pageSize 0 becomes 1.
    /// </summary>
    private static (int Page, int PageSize) NormalizePage(int page, int pageSize)
        => (Math.Max(1, page), Math.Clamp(pageSize, 1, 100));

    /// <summary>
    /// Rejects null or whitespace, trims, and measures length after trimming. For a name limit of
    /// 300, 301 trimmed characters throw.
    /// </summary>
    private static string Require(string value, string name, int maxLength)
    {
        if (string.IsNullOrWhiteSpace(value)) throw new InvalidOperationException($"{name} zorunludur.");
        var trimmed = value.Trim();
        return trimmed.Length <= maxLength ? trimmed :
            throw new InvalidOperationException($"{name} en fazla {maxLength} karakter olabilir.");
    }

    /// <summary>
    /// Maps null, empty or whitespace to null; any other value is trimmed.
    /// </summary>
    private static string? Normalize(string? value)
        => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
}
