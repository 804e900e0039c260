/*
 * Immutable input for creating an archive folder, with field values keyed by Guid.
 */
namespace Ebys.Application.DTOs;

public sealed record CreateArchiveFolderWithFieldsDto(
    Guid FolderGroupId,
    Guid? ParentFolderId,
    string Code,
    string Name,
    string Description,
    IReadOnlyDictionary<Guid, string> Values);
