namespace Ebys.Domain.Enums;

public enum AccessibilityStatus
{
    /// <summary>
    /// Zero is the default of an unset value, so NotChecked applies then.
    /// </summary>
    NotChecked = 0,
    Compliant = 1,
    NonCompliant = 2
}
