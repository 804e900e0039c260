namespace Ebys.Domain.Enums;

public enum RetentionClass
{
    /// <summary>
    /// Zero is the default of an unset value, so Temporary applies then.
    /// </summary>
    Temporary = 0,
    Permanent = 1
}
