namespace Ebys.Application.DTOs;

/// <summary>
/// İmzalanmış belge DTO'su
/// E-imza motorundan dönen imzalanmış belge bilgileri
/// </summary>
public record SignedDocumentDto(
    byte[] SignedDocumentBytes,
    string SignatureAlgorithm,
    DateTime SigningTime,
    CertificateInfoDto CertificateInfo,
    bool HasTimestamp = false,
    DateTime? TimestampDate = null,
    string? TimestampServer = null,
    string? SignatureType = null);
