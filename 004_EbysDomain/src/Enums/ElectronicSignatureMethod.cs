namespace Ebys.Domain.Enums;

/// <summary>
/// Stores the requested electronic-signature method without requiring a schema
/// change while preserving backward compatibility with the existing smart-card flow.
/// </summary>
public enum ElectronicSignatureMethod
{
    /// <summary>
    /// SmartCard is zero, so records without a stored method read as SmartCard.
    /// </summary>
    SmartCard = 0,
    Mobile = 1
}
