/*
 * Immutable records carry dynamic schemas and their fields; the field record includes its own Id,
 * the create records have none, and the schema update record carries the Id of the schema it
 * targets.
 */
namespace Ebys.Application.DTOs;

public record DynamicSchemaFieldDto(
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

public record CreateDynamicSchemaDto(
    string Name,
    string EntityType,
    string? TargetKey,
    string? Description);

public record UpdateDynamicSchemaDto(
    Guid Id,
    string Name,
    string EntityType,
    string? TargetKey,
    string? Description);

/// <summary>
/// SchemaId ties the new field to its parent schema.
/// </summary>
public record CreateDynamicSchemaFieldDto(
    Guid SchemaId,
    string FieldKey,
    string Label,
    string FieldType,
    string? Placeholder,
    string? HelpText,
    string? OptionsJson,
    bool IsRequired,
    int SortOrder);
