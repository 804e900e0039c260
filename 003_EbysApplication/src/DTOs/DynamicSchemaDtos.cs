/*
 * Immutable records that carry dynamic schemas and their fields in and out of the application
 * layer. Each create record lacks only the Id that its matching update record adds.
 * DynamicSchemaDto nests the schema's fields, so one read returns a schema together with its whole
 * field list.
 */
namespace Ebys.Application.DTOs;

public sealed record DynamicSchemaFieldDto(
    Guid Id,
    Guid SchemaId,
    string FieldKey,
    string Label,
    string FieldType,
    string? Placeholder,
    string? HelpText,
    string? OptionsJson,
    bool IsRequired,
    int SortOrder);

/// <summary>
/// When built by DynamicSchemaService, Fields is sorted by SortOrder and then by Label, and holds
/// only fields whose SchemaId matches Id.
/// </summary>
public sealed record DynamicSchemaDto(
    Guid Id,
    string Name,
    string EntityType,
    string TargetKey,
    string? Description,
    IReadOnlyList<DynamicSchemaFieldDto> Fields);

public sealed record CreateDynamicSchemaDto(
    string Name,
    string EntityType,
    string TargetKey,
    string? Description);

public sealed record UpdateDynamicSchemaDto(
    Guid Id,
    string Name,
    string EntityType,
    string TargetKey,
    string? Description);

public sealed record CreateDynamicSchemaFieldDto(
    Guid SchemaId,
    string FieldKey,
    string Label,
    string FieldType,
    string? Placeholder,
    string? HelpText,
    string? OptionsJson,
    bool IsRequired,
    int SortOrder);

public sealed record UpdateDynamicSchemaFieldDto(
    Guid Id,
    Guid SchemaId,
    string FieldKey,
    string Label,
    string FieldType,
    string? Placeholder,
    string? HelpText,
    string? OptionsJson,
    bool IsRequired,
    int SortOrder);
