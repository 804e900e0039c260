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
    All = 1,
    /// <summary>
    /// Set on primary positions; like All, it is not limited to shared resources.
    /// </summary>
    Inherit = 2,
    Limited = Restricted
}
