namespace Ebys.Application.DTOs;

/// <summary>
/// Ýmzalanmýþ belge DTO'su
/// Wave 5: E-imza motorundan dönen imzalanmýþ belge bilgileri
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
