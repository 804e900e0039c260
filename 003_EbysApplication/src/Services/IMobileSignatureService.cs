/*
 * Declares the mobile signature transaction lifecycle: start one for a document or for login, read
 * its status, let a worker process the next pending item, then consume the outcome or cancel.
 * Follow-up calls identify the transaction by id together with a client token.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IMobileSignatureService
{
    /// <summary>
    /// Takes the signer's user id and a separate acting user id, plus the caller's IP address and
    /// user agent.
    /// </summary>
    Task<MobileSignatureStartResultDto> StartDocumentAsync(
        Guid documentId,
        Guid userId,
        Guid actingUserId,
        StartDocumentMobileSignatureRequest request,
        string ipAddress,
        string userAgent,
        CancellationToken cancellationToken = default);

    Task<MobileSignatureStartResultDto> StartLoginAsync(
        StartLoginMobileSignatureRequest request,
        string ipAddress,
        string userAgent,
        CancellationToken cancellationToken = default);

    Task<MobileSignatureStatusDto> GetStatusAsync(
        Guid transactionId,
        string clientToken,
        Guid? userId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Processes one pending item per call. The workerId string identifies the processing caller.
    /// </summary>
    Task ProcessNextAsync(string workerId, CancellationToken cancellationToken = default);

    Task<CompletedMobileDocumentSignatureDto> StageDocumentConsumptionAsync(
        Guid transactionId,
        string clientToken,
        Guid documentId,
        Guid userId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The login consumption yields a string, unlike the document path, which returns a staged
    /// signature DTO.
    /// </summary>
    Task<string> ConsumeLoginAsync(Guid transactionId, string clientToken, CancellationToken cancellationToken = default);

    Task CancelAsync(Guid transactionId, string clientToken, Guid? userId, CancellationToken cancellationToken = default);
}
