namespace Ebys.Domain.Enums;

public enum RecordCategory
{
    /// <summary>
    /// Zero is the default of an unset value, so Document applies then.
    /// </summary>
    Document = 0,
    CaseFile = 1
}
