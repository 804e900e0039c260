/*
 * Describes a card reader; the certificate details default to null when not supplied.
 */
namespace Ebys.Application.DTOs;

public record CardReaderDto(
    string Id,
    string Name,
    bool IsAvailable,
    string? CertificateOwner = null,
    string? Organization = null,
    string? CertificateSubject = null);
