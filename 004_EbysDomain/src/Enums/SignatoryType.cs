namespace Ebys.Domain.Enums;

/// <summary>
/// Starts at one, so zero marks an unset signatory type.
/// </summary>
public enum SignatoryType
{
    Signatory = 1,
    Paraphing = 2
}
