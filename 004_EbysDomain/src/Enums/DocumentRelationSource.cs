namespace Ebys.Domain.Enums;

public enum DocumentRelationSource
{
    /// <summary>
    /// Zero is the default of an unset value, so Manual applies then.
    /// </summary>
    Manual = 0,
    System = 1
}
