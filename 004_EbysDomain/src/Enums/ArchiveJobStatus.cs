/*
 * Archive job states; Pending is an alias of Queued, both stored as 0.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveJobStatus
{
    Queued = 0,
    Processing = 1,
    Completed = 2,
    Failed = 3,
    Cancelled = 4,
    Pending = Queued
}
