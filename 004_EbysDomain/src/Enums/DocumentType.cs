namespace Ebys.Domain.Enums;

/// <summary>
/// Starts at one, so zero marks an unset document type.
/// </summary>
public enum DocumentType
{
    Internal = 1,   // İç Yazı (Kurum İçi)
    External = 2,   // Giden Yazı (Kurum Dışı)
    Incoming = 3,   // Gelen Evrak (Operatör kaydı)
    Approval = 4    // Onay/Makam
}
