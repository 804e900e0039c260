/*
 * Two resource kinds an archive favorite can point to: folder or document.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveFavoriteResourceType
{
    Folder = 0,
    Document = 1
}
