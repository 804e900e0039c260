namespace Ebys.Domain.Enums;

public enum CommunicationType
{
    /// <summary>
    /// Zero is the default of an unset value, so Internal applies then.
    /// </summary>
    Internal = 0,
    External = 1
}
