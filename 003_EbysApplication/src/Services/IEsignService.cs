/*
 * Declares electronic signature operations: listing card readers, reading a certificate, signing a
 * hash with a PIN, verifying signed bytes and reporting health.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IEsignService
{
    Task<List<CardReaderDto>> GetAvailableReadersAsync(CancellationToken cancellationToken = default);
    Task<CertificateInfoDto> GetCertificateInfoAsync(string readerId, CancellationToken cancellationToken = default);
    /// <summary>
    /// readerId defaults to null, so callers may sign without naming a reader, and the input is
    /// documentHash rather than full document bytes.
    /// </summary>
    Task<SignedDocumentDto> SignDocumentAsync(byte[] documentHash, string pin, string? readerId = null, CancellationToken cancellationToken = default);
    Task<VerifySignatureResult> VerifySignatureAsync(byte[] signedDocumentBytes, CancellationToken cancellationToken = default);
    Task<EsignHealthDto> GetHealthStatusAsync(CancellationToken cancellationToken = default);
}
