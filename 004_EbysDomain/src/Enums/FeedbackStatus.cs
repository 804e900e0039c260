/*
 * Two feedback states, Açık (1) and Çözüldü (2); 0 names neither.
 */
namespace Ebys.Domain.Enums;

public enum FeedbackStatus
{
    Açık = 1,
    Çözüldü = 2
}
