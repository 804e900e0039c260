/*
 * Maintains archive definitions: folder groups, document types and metadata fields, plus the links
 * that attach fields to groups and types. GetAsync returns the whole set in a single DTO. Every
 * write takes the user id, the actor name and an optional IP address. The four Set…Async link
 * methods set a link list from either side, from a group or type to its fields or from a field to
 * its groups or types. An optional id subset can be marked as required.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IArchiveDefinitionService
{
    Task<ArchiveDefinitionsDto> GetAsync();
    Task<ArchiveFolderGroupDto> UpdateFolderGroupAsync(UpdateArchiveFolderGroupDefinitionDto dto, Guid userId, string actor, string? ipAddress = null);
    /// <summary>
    /// Deleting a folder group or a document type requires an etag string, while DeleteFieldAsync
    /// takes none.
    /// </summary>
    Task DeleteFolderGroupAsync(Guid id, Guid userId, string actor, string etag, string? ipAddress = null);
    Task<ArchiveDefinitionDocumentTypeDto> CreateDocumentTypeAsync(CreateArchiveDocumentTypeDto dto, Guid userId, string actor, string? ipAddress = null);
    Task<ArchiveDefinitionDocumentTypeDto> UpdateDocumentTypeAsync(UpdateArchiveDocumentTypeDto dto, Guid userId, string actor, string? ipAddress = null);
    Task DeleteDocumentTypeAsync(Guid id, Guid userId, string actor, string etag, string? ipAddress = null);
    Task CreateFieldAsync(CreateArchiveDefinitionFieldDto dto, Guid userId, string actor, string? ipAddress = null);
    Task UpdateFieldAsync(UpdateArchiveDefinitionFieldDto dto, Guid userId, string actor, string? ipAddress = null);
    Task DeleteFieldAsync(Guid id, Guid userId, string actor, string? ipAddress = null);
    /// <summary>
    /// requiredIds comes last, after the optional ipAddress. A caller passing it positionally must
    /// also pass ipAddress, or use a named argument.
    /// </summary>
    Task SetFolderGroupFieldsAsync(Guid folderGroupId, IReadOnlyCollection<Guid> fieldIds, Guid userId, string actor, string? ipAddress = null, IReadOnlyCollection<Guid>? requiredIds = null);
    Task SetDocumentTypeFieldsAsync(Guid documentTypeId, IReadOnlyCollection<Guid> fieldIds, Guid userId, string actor, string? ipAddress = null, IReadOnlyCollection<Guid>? requiredIds = null);
    /// <summary>
    /// This is the reverse of SetFolderGroupFieldsAsync. It is keyed by a field, and its list holds
    /// folder group ids rather than field ids.
    /// </summary>
    Task SetFieldFolderGroupsAsync(Guid fieldId, IReadOnlyCollection<Guid> folderGroupIds, Guid userId, string actor, string? ipAddress = null, IReadOnlyCollection<Guid>? requiredIds = null);
    Task SetFieldDocumentTypesAsync(Guid fieldId, IReadOnlyCollection<Guid> documentTypeIds, Guid userId, string actor, string? ipAddress = null, IReadOnlyCollection<Guid>? requiredIds = null);
}
