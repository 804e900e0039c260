namespace Ebys.Domain.Enums;

/// <summary>
/// Starts at one, so zero marks an unset recipient type.
/// </summary>
public enum ExternalRecipientType
{
    TuzelKisi = 1,    // Tüzel kişi
    GercekKisi = 2,   // Gerçek kişi
    KamuKurumu = 3    // Kamu kurumu
}
