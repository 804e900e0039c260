namespace Ebys.Domain.Enums;

public enum HandoverReason
{
    /// <summary>
    /// Numbers are explicit; renumbering changes the meaning of values already stored.
    /// </summary>
    Leave = 0,
    Transfer = 1,
    Retirement = 2,
    Other = 3
}
