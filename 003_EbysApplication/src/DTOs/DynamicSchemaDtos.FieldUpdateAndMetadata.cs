/*
 * These records carry edits to schema fields and metadata values for each document, and a helper
 * turns a document type into its schema target key.
 */
namespace Ebys.Application.DTOs;

public record UpdateDynamicSchemaFieldDto(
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

public record DocumentMetadataItemDto(
    Guid FieldId,
    string FieldKey,
    string Label,
    string FieldType,
    string? Value,
    bool IsRequired,
    string? Placeholder,
    string? HelpText,
    string? OptionsJson,
    int SortOrder);

public record SaveDocumentMetadataItemDto(
    Guid FieldId,
    string? Value);

public static class DynamicSchemaTargetKeys
{
    /// <summary>
    /// Keys by the enum's integer value, not its name, so a member valued 3 yields "3".
    /// </summary>
    public static string ForDocument(Ebys.Domain.Enums.DocumentType documentType) =>
        ((int)documentType).ToString();
}
