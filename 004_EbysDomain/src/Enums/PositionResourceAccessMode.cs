namespace Ebys.Domain.Enums;

/// <summary>
/// Defines whether a position can read every resource by default or only
/// the resources explicitly shared with it.
/// </summary>
public enum PositionResourceAccessMode
{
    /// <summary>
    /// Restricted is zero, so an unset mode allows only explicitly shared resources.
    /// </summary>
    Restricted = 0,
    All = 1
}
