/*
 * Declares synchronous deadline calculations from a deadline date and today's date; Calculate
 * accepts a null deadline, and GetReminderKind may return null.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IDocumentDeadlineService
{
    DocumentDeadlineResult Calculate(DateOnly? deadline, DateOnly today);
    DeadlineReminderKind? GetReminderKind(DateOnly deadline, DateOnly today);
}
