/*
 * Deadline reminder kinds 1 to 3, each with one alias of equal value.
 */
namespace Ebys.Domain.Enums;

public enum DeadlineReminderKind
{
    ThreeDays = 1,
    OneDay = 2,
    DueToday = 3,
    ThreeDaysBefore = ThreeDays,
    OneDayBefore = OneDay,
    OnDeadline = DueToday
}
