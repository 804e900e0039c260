namespace Ebys.Application.DTOs;

/// <summary>
/// Sertifika bilgileri DTO'su
/// Wave 5: E-imza motorunda sertifika bilgilerini taþýr
/// </summary>
public record CertificateInfoDto(
    string Subject,
    string Issuer,
    string SerialNumber,
    DateTime ValidFrom,
    DateTime ValidTo,
    string Thumbprint);
