namespace Ebys.Domain.Enums;

public enum DocumentDirection
{
    /// <summary>
    /// Zero is the default of an unset value, so Internal applies then.
    /// </summary>
    Internal = 0,
    Incoming = 1,
    Outgoing = 2
}
