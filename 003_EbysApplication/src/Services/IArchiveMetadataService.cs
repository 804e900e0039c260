/*
 * A folder editor for a new folder is built from its group id, and an existing one from the folder
 * id. SaveFolderAsync stores the edits. Document metadata is resolved and saved per document id,
 * and both steps take the user id.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

/// <summary>Folder editor composition + container/document metadata persistence.</summary>
public interface IArchiveMetadataService
{
    Task<ArchiveFolderEditorDto> GetNewFolderEditorAsync(Guid groupId, Guid userId);
    Task<ArchiveFolderEditorDto> GetFolderEditorAsync(Guid folderId, Guid userId);
    Task<ArchiveFolderDto> SaveFolderAsync(Guid folderId, SaveArchiveFolderDto dto, Guid userId, string actor, string? ipAddress = null);
    Task<IReadOnlyList<ArchiveMetadataValueDto>> ResolveDocumentMetadataAsync(Guid documentId, Guid userId);
    Task SaveDocumentMetadataAsync(Guid documentId, SaveArchiveMetadataDto dto, Guid userId, string actor, string? ipAddress = null);
}
