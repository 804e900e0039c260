/*
 * Deadline states 0 to 4; NoDeadline, OnTime and DueSoon alias None, Normal and Warning.
 */
namespace Ebys.Domain.Enums;

public enum DocumentDeadlineState
{
    None = 0,
    Normal = 1,
    Warning = 2,
    DueToday = 3,
    Overdue = 4,
    NoDeadline = None,
    OnTime = Normal,
    DueSoon = Warning
}
