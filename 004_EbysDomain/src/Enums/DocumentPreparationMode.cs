namespace Ebys.Domain.Enums;

/// <summary>
/// Starts at one, so zero marks an unset preparation mode.
/// </summary>
public enum DocumentPreparationMode
{
    Electronic = 1,
    MandatoryPhysical = 2,
    ExtraordinaryPhysical = 3,
    /// <summary>
    /// Made by automation; no signatories are kept.
    /// </summary>
    Automatic = 4,
    SaveOnly = 5,
    System = Electronic,
    ElectronicShared = Electronic,
    Emergency = ExtraordinaryPhysical
}
