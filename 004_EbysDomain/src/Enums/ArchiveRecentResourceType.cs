/*
 * Two resource kinds tracked as recent archive items: folder or document.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveRecentResourceType
{
    Folder = 0,
    Document = 1
}
