
/*
 * Immutable records carry archive data: an uploaded file as a stream with its name, type and
 * length; pages of tree nodes with a flag for more results; and a folder editor view and save
 * request that pair field definitions with string values keyed by field id.
 */
namespace Ebys.Application.DTOs;

public sealed record ArchiveUploadDto(
    string FileName,
    string ContentType,
    long Length,
    Stream Content);

public sealed record ArchiveTreeNodeDto(
    Guid Id,
    string Type,
    Guid? ParentId,
    string? ParentType,
    string Name,
    string? Code,
    bool HasChildren,
    bool CanOpen,
    bool CanManage,
    bool CanCreateDepartment);

public sealed record ArchiveTreeResultDto(
    IReadOnlyList<ArchiveTreeNodeDto> Items,
    bool HasMore);

public sealed record ArchiveFolderFieldDto(
    Guid Id,
    DynamicFieldDefinitionDto Definition,
    string? Value);

public sealed record ArchiveFolderEditorDto(
    ArchiveFolderDto Folder,
    Guid? SchemaId,
    IReadOnlyList<ArchiveFolderFieldDto> Fields)
{
    /// <summary>
    /// Defaults to true, so an editor created without setting it allows metadata edits; the init
    /// accessor means only an object initializer or with-expression can turn it off.
    /// </summary>
    public bool CanEditMetadata { get; init; } = true;
}

public sealed record SaveArchiveFolderDto(
    string Code,
    string Name,
    string? Description,
    string ETag,
    IReadOnlyDictionary<Guid, string?> Values);
