/*
 * Update input for a folder group, where ParentFolderGroupId is allowed to be null.
 */
namespace Ebys.Application.DTOs;

public sealed record UpdateArchiveFolderGroupDefinitionDto(
    Guid Id,
    Guid? ParentFolderGroupId,
    string Code,
    string Name,
    string? Description,
    string ETag);
