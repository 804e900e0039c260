/*
 * Pairs a metadata field's Guid with its label and value for search.
 */
namespace Ebys.Application.DTOs;

public record DocumentMetadataSearchItemDto(
    Guid FieldId,
    string Label,
    string Value);
