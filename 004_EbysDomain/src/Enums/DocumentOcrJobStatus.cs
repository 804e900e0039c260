/*
 * Document OCR job states 1 to 5; Pending and Processing alias Queued and InProgress.
 */
namespace Ebys.Domain.Enums;

public enum DocumentOcrJobStatus
{
    Queued = 1,
    InProgress = 2,
    Completed = 3,
    Cancelled = 4,
    Failed = 5,
    Pending = Queued,
    Processing = InProgress
}
