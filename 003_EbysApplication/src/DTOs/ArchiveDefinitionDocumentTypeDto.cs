/*
 * Immutable record that describes one document type and the IDs of the fields linked to it.
 */
namespace Ebys.Application.DTOs;

public sealed record ArchiveDefinitionDocumentTypeDto(
    Guid Id,
    string Code,
    string Name,
    string Description,
    bool IsActive,
    int SortOrder,
    string ETag,
    IReadOnlyList<Guid> FieldIds)
{
    /// <summary>
    /// Empty rather than null unless an object initializer sets it.
    /// </summary>
    public IReadOnlyList<Guid> RequiredFieldIds { get; init; } = Array.Empty<Guid>();
}
