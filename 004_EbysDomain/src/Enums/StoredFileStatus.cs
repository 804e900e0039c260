/*
 * Stored file states 0 to 4; Quarantined is the default 0 and Destroyed equals Deleted.
 */
namespace Ebys.Domain.Enums;

public enum StoredFileStatus
{
    Quarantined = 0,
    Clean = 1,
    Infected = 2,
    ScanFailed = 3,
    Deleted = 4,
    Destroyed = Deleted
}
