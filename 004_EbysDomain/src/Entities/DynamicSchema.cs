/*
 * Defines a named set of dynamic fields for one entity type, which defaults to "Document", and a
 * target key.
 */
namespace Ebys.Domain.Entities;

public class DynamicSchema : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public string EntityType { get; set; } = "Document";
    public string TargetKey { get; set; } = string.Empty;
    public string? Description { get; set; }

    public ICollection<DynamicSchemaField> Fields { get; set; } = new List<DynamicSchemaField>();
}
