/*
 * Navigates and edits the archive hierarchy of units, folder groups and folders. Listing units can
 * take the active position. Folder groups are paged per department. Creating and moving take DTOs
 * with an actor and an optional IP, and deleting a folder needs an etag.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IArchiveHierarchyService
{
    Task<IReadOnlyList<ArchiveUnitDto>> GetAccessibleUnitsAsync(Guid userId, Guid? activeUserPositionId = null);
    Task<ArchivePageDto<ArchiveFolderGroupDto>> GetFolderGroupsAsync(Guid departmentId, Guid userId, int page, int pageSize);
    /// <summary>
    /// Both ids are nullable, so a call can name a folder group, a folder or neither. The page and
    /// pageSize arguments bound the result.
    /// </summary>
    Task<ArchiveExplorerDto> ExploreAsync(Guid? folderGroupId, Guid? folderId, Guid userId, int page, int pageSize);
    Task<ArchiveFolderGroupDto> CreateFolderGroupAsync(CreateArchiveFolderGroupDto dto, Guid userId, string actor, string? ipAddress = null);
    Task<ArchiveFolderDto> CreateFolderAsync(CreateArchiveFolderDto dto, Guid userId, string actor, string? ipAddress = null);
    Task<ArchiveFolderDto> MoveFolderAsync(Guid id, MoveArchiveFolderDto dto, Guid userId, string actor, string? ipAddress = null);
    Task DeleteFolderAsync(Guid id, Guid userId, string actor, string etag, string? ipAddress = null);
}
