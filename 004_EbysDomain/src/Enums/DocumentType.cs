namespace Ebys.Domain.Enums;

/// <summary>
/// Starts at one, so zero marks an unset document type.
/// </summary>
public enum DocumentType
{
    Internal = 1,   // İç Yazı (Kurum İçi)
    External = 2,   // Giden Yazı (Kurum Dışı)
    Incoming = 3,   // Gelen Evrak (Operatör kaydı)
    Approval = 4,   // Onay/Makam
    /// <summary>
    /// Brief note; the only type that may have no signatories.
    /// </summary>
    Brief = 5,
    Ic = Internal,
    Giden = External,
    OutboundExternal = External,
    OutgoingDocument = External,
    Gelen = Incoming,
    GelenEvrak = Incoming,
    GelenBelge = Incoming,
    IncomingCorrespondence = Incoming,
    Official = Approval
}
