namespace Ebys.Domain.Enums;

public enum DocumentDistributionStatus
{
    /// <summary>
    /// Zero is the default of an unset value, so Pending applies then.
    /// </summary>
    Pending = 0,
    Sent = 1,
    Delivered = 2,
    Returned = 3
}
