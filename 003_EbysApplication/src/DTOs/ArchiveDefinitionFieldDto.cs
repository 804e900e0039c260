/*
 * Immutable record that describes one dynamic field and the folder group and document type IDs it
 * links to.
 */
namespace Ebys.Application.DTOs;

using Ebys.Domain.Enums;

public sealed record ArchiveDefinitionFieldDto(
    Guid Id,
    string FieldKey,
    string Label,
    DynamicFieldDataType DataType,
    string Placeholder,
    string HelpText,
    string OptionsJson,
    bool IsRequired,
    int SortOrder,
    IReadOnlyList<Guid> FolderGroupIds,
    IReadOnlyList<Guid> DocumentTypeIds)
{
    /// <summary>
    /// Both required-ID lists start empty rather than null unless an object initializer sets them.
    /// </summary>
    public IReadOnlyList<Guid> RequiredFolderGroupIds { get; init; } = Array.Empty<Guid>();

    public IReadOnlyList<Guid> RequiredDocumentTypeIds { get; init; } = Array.Empty<Guid>();
}
