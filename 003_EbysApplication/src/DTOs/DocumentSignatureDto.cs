/*
 * Describes one signature on a document as a positional record holding signer, certificate,
 * algorithm and timestamp details. The signing method and mobile operator are init-only properties
 * set outside the constructor, and a computed property turns them into a Turkish display label.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentSignatureDto(
    Guid Id,
    Guid DocumentId,
    int OrderIndex,
    Guid UserId,
    string UserFullName,
    string UserTitle,
    string UserDepartment,
    string CertificateSubject,
    string CertificateIssuer,
    string CertificateSerialNumber,
    DateTime CertificateValidFrom,
    DateTime CertificateValidTo,
    string SignatureAlgorithm,
    string SignatureType,
    bool HasTimestamp,
    DateTime? TimestampDate,
    string? TimestampServer,
    DateTime SignedAt,
    bool IsValid,
    DateTime? ValidatedAt)
{
    public ElectronicSignatureMethod SignatureMethod { get; init; }
    /// <summary>
    /// Read by the label only when SignatureMethod is Mobile. A null or unlisted operator there
    /// yields plain "Mobil İmza", and any other method yields "Token İmzası" whatever this holds.
    /// </summary>
    public MobileSignatureOperator? MobileOperator { get; init; }

    // "Token İmzası" / "Mobil İmza (Operator)" gösterimi
    public string SignatureMethodDisplay => SignatureMethod == ElectronicSignatureMethod.Mobile
        ? MobileOperator switch
        {
            MobileSignatureOperator.Turkcell => "Mobil İmza (Turkcell)",
            MobileSignatureOperator.TurkTelekom => "Mobil İmza (Türk Telekom)",
            MobileSignatureOperator.Vodafone => "Mobil İmza (Vodafone)",
            _ => "Mobil İmza",
        }
        : "Token İmzası";
}
