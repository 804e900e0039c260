/*
 * Immutable record with a folder's Id, new name, optional description and optional parent folder.
 */
namespace Ebys.Application.DTOs;

public record UpdateDocumentFolderDto(
    Guid Id,
    string Name,
    string? Description,
    Guid? ParentFolderId);
