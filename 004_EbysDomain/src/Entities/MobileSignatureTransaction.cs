/*
 * Holds one mobile signature or login command as a single row. It records who and what the command
 * concerns, the frozen payload with its hash text, the returned signature and certificate fields,
 * and bookkeeping for errors, attempts, a lease, expiry and completion. Nullable members stay null
 * until the matching stage fills them, while the non-nullable strings and arrays start empty
 * rather than null.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Tek kullanımlık imza ve oturum açma komutları. İmzalanan içerik paket
/// oluşturma anında dondurulur; sunucu Python servisinden gelen sertifika ve
/// imzayı doğruladıktan sonra mevcut EBYS servis akışlarını çalıştırır.
/// </summary>
public class MobileSignatureTransaction : BaseEntity
{
	public string ClientTokenHash { get; set; } = string.Empty;
	public MobileSignaturePurpose Purpose { get; set; }
	public MobileSignatureStatus Status { get; set; }
	public MobileSignatureOperator Operator { get; set; }
	public Guid? UserId { get; set; }
	public Guid? ActingUserId { get; set; }
	public Guid? DocumentId { get; set; }
	public int? DocumentVersionNo { get; set; }

	public string ProtectedMsisdn { get; set; } = string.Empty;
	public string MaskedMsisdn { get; set; } = string.Empty;
	public string? PackageToken { get; set; }
	/// <summary>
	/// Payload starts as an empty array, so its Length can be read before any content is stored.
	/// </summary>
	public byte[] Payload { get; set; } = [];
	public string PayloadSha256 { get; set; } = string.Empty;
	public string? Fingerprint { get; set; }
	public string DisplayText { get; set; } = string.Empty;

	/// <summary>
	/// The signature and certificate fields are all nullable and stay null until a signature result
	/// is written into them.
	/// </summary>
	public byte[]? SignatureData { get; set; }
	public string? SignatureAlgorithm { get; set; }
	public string? SignatureType { get; set; }
	public string? CertificateSubject { get; set; }
	public string? CertificateIssuer { get; set; }
	public string? CertificateSerialNumber { get; set; }
	public string? CertificateThumbprint { get; set; }
	public DateTime? CertificateValidFrom { get; set; }
	public DateTime? CertificateValidTo { get; set; }
	public string? CertificateNationalId { get; set; }

	public string? ErrorCode { get; set; }
	public string? ErrorMessage { get; set; }
	public int AttemptCount { get; set; }
	/// <summary>
	/// LeaseOwner and LeaseExpiresAtUtc are both nullable and set independently; nothing in this
	/// entity ties one to the other.
	/// </summary>
	public string? LeaseOwner { get; set; }
	public DateTime? LeaseExpiresAtUtc { get; set; }
	public DateTime ExpiresAtUtc { get; set; }
	public DateTime? CompletedAtUtc { get; set; }
	public DateTime? ConsumedAtUtc { get; set; }
	public string? RequestIpAddress { get; set; }
	public string? RequestUserAgent { get; set; }
	public byte[] RowVersion { get; set; } = [];

	public User User { get; set; } = null!;
	public User? ActingUser { get; set; }
	public Document? Document { get; set; }
}
