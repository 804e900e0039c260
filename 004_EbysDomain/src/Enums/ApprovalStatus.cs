namespace Ebys.Domain.Enums;

public enum ApprovalStatus
{
    /// <summary>
    /// Zero is the default of an unset value, so Pending applies then.
    /// </summary>
    Pending = 0,
    Approved = 1,
    Rejected = 2
}
