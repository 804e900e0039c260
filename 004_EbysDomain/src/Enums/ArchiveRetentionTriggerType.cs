/*
 * Retention start events; each alias reuses a base value, e.g. FolderClosed equals
 * FolderClosedDate (2).
 */
namespace Ebys.Domain.Enums;

public enum ArchiveRetentionTriggerType
{
    CreatedDate = 0,
    DocumentDate = 1,
    FolderClosedDate = 2,
    Manual = 3,
    DocumentCreated = CreatedDate,
    FolderClosed = FolderClosedDate,
    ManualTrigger = Manual
}
