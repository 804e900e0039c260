/*
 * Classifies a deadline by the whole days between it and today, and maps exact day gaps to
 * reminder kinds.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public record DocumentDeadlineResult(DocumentDeadlineState State, int DaysRemaining);

public class DocumentDeadlineService : IDocumentDeadlineService
{
    /// <summary>
    /// Without a deadline the result is NoDeadline with 0 days. Otherwise a negative gap is
    /// Overdue, 0 is DueToday, 1 to 3 is DueSoon and more is OnTime. For example, a deadline 2 days
    /// after today gives DueSoon with 2.
    /// </summary>
    public DocumentDeadlineResult Calculate(DateOnly? deadline, DateOnly today)
    {
        if (deadline is null)
        {
            return new DocumentDeadlineResult(DocumentDeadlineState.NoDeadline, 0);
        }

        var daysRemaining = deadline.Value.DayNumber - today.DayNumber;
        var state = daysRemaining < 0
            ? DocumentDeadlineState.Overdue
            : daysRemaining == 0
                ? DocumentDeadlineState.DueToday
                : daysRemaining <= 3
                    ? DocumentDeadlineState.DueSoon
                    : DocumentDeadlineState.OnTime;

        return new DocumentDeadlineResult(state, daysRemaining);
    }

    /// <summary>
    /// Only gaps of exactly 3, 1 or 0 days produce a reminder; 2 days or an overdue deadline yield
    /// null.
    /// </summary>
    public DeadlineReminderKind? GetReminderKind(DateOnly deadline, DateOnly today)
    {
        var daysRemaining = deadline.DayNumber - today.DayNumber;
        return daysRemaining switch
        {
            3 => DeadlineReminderKind.ThreeDaysBefore,
            1 => DeadlineReminderKind.OneDayBefore,
            0 => DeadlineReminderKind.OnDeadline,
            _ => null
        };
    }
}
