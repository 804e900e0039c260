/*
 * A named physical storage place for documents, given by optional building, room, cabinet and
 * shelf fields, with the documents stored there.
 */
namespace Ebys.Domain.Entities;

public class ArchiveLocation : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public string? Building { get; set; }
    public string? Room { get; set; }
    public string? Cabinet { get; set; }
    public string? Shelf { get; set; }
    public string? Notes { get; set; }

    // Navigation properties
    public ICollection<Document> Documents { get; set; } = new List<Document>();
}
