/*
 * Folder in a self-referencing tree. ParentFolderId is optional and links up, Children lists
 * subfolders, and Documents lists the documents placed in the folder.
 */
namespace Ebys.Domain.Entities;

public class DocumentFolder : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public Guid? ParentFolderId { get; set; }

    public DocumentFolder? ParentFolder { get; set; }
    public ICollection<DocumentFolder> Children { get; set; } = new List<DocumentFolder>();
    public ICollection<Document> Documents { get; set; } = new List<Document>();
}
