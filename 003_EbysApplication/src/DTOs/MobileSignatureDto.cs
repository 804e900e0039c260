using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Oturum açma ekranının gerektirdiği doğrulama bilgileriyle mobil imza akışını başlatır.
/// </summary>
public record StartLoginMobileSignatureRequest(
    MobileSignatureOperator Operator,
    string PhoneNumber,
    string CaptchaToken,
    string CaptchaAnswer);

/// <summary>
/// Mobil imza işlem kimliği ile istemci belirtecini taşıyan istek.
/// </summary>
public record MobileSignatureTokenRequest(
    Guid TransactionId,
    string ClientToken);

/// <summary>
/// Tamamlanmış mobil belge imzasının bileşenleri.
/// </summary>
public record CompletedMobileDocumentSignatureDto(
    Guid TransactionId,
    Guid DocumentId,
    string PackageToken,
    byte[] SignatureData,
    string SignatureAlgorithm,
    string SignatureType,
    CertificateInfoDto Certificate,
    MobileSignatureOperator Operator);
