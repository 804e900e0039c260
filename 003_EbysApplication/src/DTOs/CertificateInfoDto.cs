namespace Ebys.Application.DTOs;

/// <summary>
/// Sertifika bilgileri DTO'su
/// E-imza motorunda sertifika bilgilerini taşır
/// </summary>
public record CertificateInfoDto(
    string Subject,
    string Issuer,
    string SerialNumber,
    DateTime ValidFrom,
    DateTime ValidTo,
    string Thumbprint);
