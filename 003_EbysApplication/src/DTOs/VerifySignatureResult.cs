/*
 * Immutable verification outcome, in which the signer certificate and signing time may be null.
 */
namespace Ebys.Application.DTOs;

public record VerifySignatureResult(
    bool IsValid,
    CertificateInfoDto? SignerCertificate,
    DateTime? SigningTime,
    string ValidationResult);
