/*
 * Route states 1 to 4; five aliases fold into Pending or Completed.
 */
namespace Ebys.Domain.Enums;

public enum DocumentRouteStatus
{
    Pending = 1,
    Completed = 2,
    Returned = 3,
    Cancelled = 4,
    Waiting = Pending,
    Active = Pending,
    InProgress = Pending,
    Forwarded = Completed,
    Terminated = Completed
}
