/*
 * Immutable records for archive hierarchy data: units nest child units recursively, groups and
 * folders point to optional parents by id, and three records carry an ETag.
 */
namespace Ebys.Application.DTOs;

public sealed record ArchiveUnitDto(Guid Id, string Name, string Code, Guid? ParentDepartmentId, IReadOnlyList<ArchiveUnitDto> Children);
public sealed record ArchiveFolderGroupDto(Guid Id, Guid DepartmentId, string Code, string Name, string? Description, string ETag, Guid? ParentFolderGroupId = null, Guid? DefaultMetadataSchemaId = null);
public sealed record ArchiveFolderDto(Guid Id, Guid FolderGroupId, Guid? ParentFolderId, string Code, string Name, string? Description, string ETag)
{
    /// <summary>
    /// These flags are outside the positional constructor, so they stay false unless set in an
    /// object initializer.
    /// </summary>
    public bool CanManage { get; init; }
    public bool CanAdd { get; init; }
}
public sealed record ArchiveDocumentTypeDto(Guid Id, string Code, string Name, Guid? MetadataSchemaId, bool IsActive, string ETag);
