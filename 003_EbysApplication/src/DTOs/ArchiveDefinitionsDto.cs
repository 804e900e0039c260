/*
 * Bundles the four definition lists in one record; fields and document types refer to each other
 * by Guid.
 */
namespace Ebys.Application.DTOs;

public sealed record ArchiveDefinitionsDto(
    IReadOnlyList<ArchiveDefinitionDepartmentDto> Departments,
    IReadOnlyList<ArchiveDefinitionFolderGroupDto> FolderGroups,
    IReadOnlyList<ArchiveDefinitionFieldDto> Fields,
    IReadOnlyList<ArchiveDefinitionDocumentTypeDto> DocumentTypes);
