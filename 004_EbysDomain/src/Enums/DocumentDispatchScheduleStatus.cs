/*
 * Dispatch schedule states 1 to 4; default 0 is not a named state.
 */
namespace Ebys.Domain.Enums;

public enum DocumentDispatchScheduleStatus
{
    Pending = 1,
    Completed = 2,
    Failed = 3,
    Cancelled = 4
}
