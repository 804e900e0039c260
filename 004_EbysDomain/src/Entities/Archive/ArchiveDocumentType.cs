namespace Ebys.Domain.Entities.Archive;

/// <summary>
/// Archive document type; Code is unique across all types, compared trimmed and ignoring case.
/// </summary>
public class ArchiveDocumentType : BaseEntity
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public bool IsActive { get; set; } = true;
    public int SortOrder { get; set; }
    public Guid? MetadataSchemaId { get; set; }
    public DynamicSchema? MetadataSchema { get; set; }
    public byte[] RowVersion { get; set; } = [];
}
