/*
 * Describes one field of a dynamic schema: its key, label, type, help text, required flag and sort
 * order. Options, validation rules and the default value are held as JSON strings.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class DynamicSchemaField : BaseEntity
{
    public Guid SchemaId { get; set; }
    public string FieldKey { get; set; } = string.Empty;
    public string Label { get; set; } = string.Empty;
    /// <summary>
    /// FieldType is free text that starts as "text". It is kept apart from the optional DataType
    /// enum.
    /// </summary>
    public string FieldType { get; set; } = "text";
    public DynamicFieldDataType? DataType { get; set; }
    public string? Placeholder { get; set; }
    public string? HelpText { get; set; }
    public string? OptionsJson { get; set; }
    public string? ValidationJson { get; set; }
    public string? DefaultValueJson { get; set; }
    public bool IsRequired { get; set; }
    public int SortOrder { get; set; }

    public DynamicSchema Schema { get; set; } = null!;
    public ICollection<DocumentMetadataValue> Values { get; set; } = new List<DocumentMetadataValue>();
}
