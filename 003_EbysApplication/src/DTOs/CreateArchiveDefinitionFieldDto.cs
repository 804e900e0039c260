/*
 * Immutable record for one new definition field; Placeholder, HelpText and Options can be null.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public sealed record CreateArchiveDefinitionFieldDto(
    string FieldKey,
    string Label,
    DynamicFieldDataType DataType,
    string? Placeholder,
    string? HelpText,
    string? Options,
    bool IsRequired,
    int SortOrder);
