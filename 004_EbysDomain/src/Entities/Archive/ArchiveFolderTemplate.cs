namespace Ebys.Domain.Entities.Archive;

/// <summary>
/// Folder template; its nodes form the folder tree it stands for.
/// </summary>
public class ArchiveFolderTemplate : BaseEntity
{
    public ICollection<ArchiveFolderTemplateNode> Nodes { get; set; } = new List<ArchiveFolderTemplateNode>();
}
