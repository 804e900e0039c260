namespace Ebys.Domain.Enums;

/// <summary>
/// Starts at one, so zero marks an unset preparation mode.
/// </summary>
public enum DocumentPreparationMode
{
    Electronic = 1,
    MandatoryPhysical = 2,
    ExtraordinaryPhysical = 3
}
