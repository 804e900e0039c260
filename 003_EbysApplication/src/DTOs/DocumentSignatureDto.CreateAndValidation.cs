/*
 * Defines two immutable positional records for document signatures: the input for creating a
 * signature and the result of validating one.
 */
using System;

namespace Ebys.Application.DTOs
{
    /// <summary>
    /// Nothing here ties HasTimestamp to the nullable timestamp fields, so the flag and the
    /// timestamp data can disagree unless callers keep them aligned.
    /// </summary>
    public record CreateDocumentSignatureDto(
        Guid DocumentId,
        int OrderIndex,
        Guid UserId,
        string UserFullName,
        string? UserTitle,
        string? UserDepartment,
        string CertificateSubject,
        string CertificateIssuer,
        string CertificateSerialNumber,
        string CertificateThumbprint,
        DateTime CertificateValidFrom,
        DateTime CertificateValidTo,
        byte[] SignatureData,
        string SignatureAlgorithm,
        string SignatureType,
        bool HasTimestamp,
        byte[]? TimestampData,
        DateTime? TimestampDate,
        string? TimestampServer,
        string? SignatoryIpAddress,
        string? SignatoryUserAgent);

    /// <summary>
    /// Only IsValid and ValidationMessage are required; the other three may be null.
    /// </summary>
    public record SignatureValidationResultDto(
        bool IsValid,
        string ValidationMessage,
        DateTime? ValidatedAt,
        string? CertificateStatus,
        DateTime? CertificateExpiryDate);
}
