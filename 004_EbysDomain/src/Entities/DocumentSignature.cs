/*
 * Records one electronic signature on a document: its place in the signing order, the signer's
 * name, title and department as stored on the row, certificate details, the signing method and raw
 * signature bytes, an optional timestamp, the client IP and user agent, and a validation outcome.
 * Each Guid id sits beside a reference of the matching type: DocumentId with Document, UserId with
 * User, and each Acting and position id with its own nullable reference.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class DocumentSignature : BaseEntity
{
    public Guid DocumentId { get; set; }
    public int OrderIndex { get; set; }
    public Guid UserId { get; set; }
    public Guid? UserPositionId { get; set; }

    // İmzanın "asıl imzacı" / "mühürleyen kişi" ayrımı:
    // - UserId / UserPositionId => owner, imzayı gerçekten atan kişi (certificate sahibi, log)
    // - ActingUserId / ActingUserPositionId => mühürlük altında adına imza atılan onaylayıcı
    // Normal (tek-kişi) imzalarda ikisi de null kalır.
    public Guid? ActingUserId { get; set; }
    public Guid? ActingUserPositionId { get; set; }
    public string UserFullName { get; set; } = string.Empty;
    public string? UserTitle { get; set; }
    public string? UserDepartment { get; set; }

    public string CertificateSubject { get; set; } = string.Empty;
    public string CertificateIssuer { get; set; } = string.Empty;
    public string CertificateSerialNumber { get; set; } = string.Empty;
    public string CertificateThumbprint { get; set; } = null!;
    public DateTime CertificateValidFrom { get; set; }
    public DateTime CertificateValidTo { get; set; }

    public ElectronicSignatureMethod SignatureMethod { get; set; }
    public MobileSignatureOperator? MobileOperator { get; set; }

    public byte[] SignatureData { get; set; } = Array.Empty<byte>();
    public string SignatureAlgorithm { get; set; } = string.Empty;
    public string SignatureType { get; set; } = "CAdES-BES";

    /// <summary>
    /// HasTimestamp is set on its own and nothing in the entity keeps it in step with
    /// TimestampData, TimestampDate or TimestampServer.
    /// </summary>
    public bool HasTimestamp { get; set; }
    public byte[]? TimestampData { get; set; }
    public DateTime? TimestampDate { get; set; }
    public string? TimestampServer { get; set; }

    public DateTime SignedAt { get; set; }
    public string? SignatoryIpAddress { get; set; }
    public string? SignatoryUserAgent { get; set; }

    public DateTime? ValidatedAt { get; set; }
    /// <summary>
    /// IsValid starts true, so a new signature counts as valid until something sets it false. A
    /// null ValidatedAt means no validation time has been recorded.
    /// </summary>
    public bool IsValid { get; set; } = true;
    public string? ValidationResult { get; set; }

    public Document Document { get; set; } = null!;
    public User User { get; set; } = null!;
    public User? ActingUser { get; set; }
    public UserPosition? UserPosition { get; set; }
    public UserPosition? ActingUserPosition { get; set; }
}
