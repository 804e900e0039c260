namespace Ebys.Application.DTOs;

/// <summary>
/// Folder response DTO with nested children structure.
/// </summary>
public record DocumentFolderDto(
    Guid Id,
    string Name,
    string? Description,
    Guid? ParentFolderId,
    int DocumentCount,
    List<DocumentFolderDto> Children);

/// <summary>
/// Create folder request DTO.
/// </summary>
public record CreateDocumentFolderDto(
    string Name,
    string? Description,
    Guid? ParentFolderId);
