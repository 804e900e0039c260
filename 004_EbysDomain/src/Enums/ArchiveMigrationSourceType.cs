/*
 * Archive migration sources; Folder is an alias with the same value 0 as DocumentFolder.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveMigrationSourceType
{
    DocumentFolder = 0,
    DynamicSchema = 1,
    DocumentMetadata = 2,
    Folder = DocumentFolder
}
