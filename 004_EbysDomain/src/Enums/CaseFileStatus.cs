namespace Ebys.Domain.Enums;

public enum CaseFileStatus
{
    /// <summary>
    /// Zero is the default of an unset value, so Open applies then.
    /// </summary>
    Open = 0,
    Closed = 1
}
