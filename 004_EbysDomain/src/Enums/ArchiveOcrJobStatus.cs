/*
 * Archive OCR job states numbered 0 to 5, including a separate Retry state.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveOcrJobStatus
{
    Queued = 0,
    Processing = 1,
    Retry = 2,
    Completed = 3,
    Failed = 4,
    Cancelled = 5
}
