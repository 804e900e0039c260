/*
 * Value of one dynamic schema field for one document, kept as a nullable string.
 */
namespace Ebys.Domain.Entities;

public class DocumentMetadataValue : BaseEntity
{
    public Guid DocumentId { get; set; }
    public Guid FieldId { get; set; }
    public string? Value { get; set; }

    // Navigation
    public Document Document { get; set; } = null!;
    public DynamicSchemaField Field { get; set; } = null!;
}
