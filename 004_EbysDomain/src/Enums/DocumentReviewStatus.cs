namespace Ebys.Domain.Enums;

public enum DocumentReviewStatus
{
    /// <summary>
    /// Zero is the default of an unset value, so Pending applies then.
    /// </summary>
    Pending = 0,
    InProgress = 1,
    Completed = 2
}
