/*
 * Database backup run states numbered 1 to 4, from Pending to Failed.
 */
namespace Ebys.Domain.Enums;

public enum DatabaseBackupStatus
{
    Pending = 1,
    Running = 2,
    Succeeded = 3,
    Failed = 4
}
