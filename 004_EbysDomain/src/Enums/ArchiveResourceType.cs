/*
 * Archive resource levels; Group is an alias of FolderGroup with value 0.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveResourceType
{
    FolderGroup = 0,
    Folder = 1,
    Document = 2,
    Group = FolderGroup
}
