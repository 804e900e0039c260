/*
 * Immutable records that carry a mobile signature transaction between layers: what starting one
 * returns, its status, and the request sent to and result returned from a signing provider.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record MobileSignatureStartResultDto(
    Guid TransactionId,
    string ClientToken,
    DateTime ExpiresAtUtc,
    string MaskedMsisdn);

public record MobileSignatureStatusDto(
    Guid TransactionId,
    MobileSignaturePurpose Purpose,
    MobileSignatureStatus Status,
    MobileSignatureOperator Operator,
    string? MaskedMsisdn,
    string? Fingerprint,
    string? ErrorCode,
    string? Message,
    DateTime ExpiresAtUtc);

/// <summary>
/// Unlike the start and status records, this one holds the unmasked Msisdn; its query timeout is in
/// seconds, its connection timeout in milliseconds.
/// </summary>
public record MobileSignatureProviderRequestDto(
    MobileSignatureOperator Operator,
    string Msisdn,
    byte[] Payload,
    string DisplayText,
    MobileSignatureOperatorSettingsDto OperatorSettings,
    int QueryTimeoutSeconds,
    int ConnectionTimeoutMilliseconds);

public record MobileSignatureProviderResultDto(
    byte[] SignatureData,
    string SignatureAlgorithm,
    string SignatureType,
    CertificateInfoDto Certificate,
    string? CertificateNationalId);
