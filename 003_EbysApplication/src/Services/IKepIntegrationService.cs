/*
 * Declares the KEP integration contract: reading, saving and testing the configuration; user
 * permission checks; message listing; a two-step send; synchronization; and, per message,
 * refreshing evidence and retrying incoming messages.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IKepIntegrationService
{
    /// <summary>
    /// includeSecrets defaults to false, so a call without arguments asks for the configuration
    /// without secret values.
    /// </summary>
    Task<KepConfigurationDto> GetConfigurationAsync(
        bool includeSecrets = false,
        CancellationToken cancellationToken = default);
    /// <summary>
    /// userId is nullable, so a save may carry no user Guid.
    /// </summary>
    Task SaveConfigurationAsync(
        KepConfigurationDto configuration,
        Guid? userId,
        string performedBy,
        CancellationToken cancellationToken = default);
    Task<KepConnectionTestResultDto> TestConnectionAsync(
        CancellationToken cancellationToken = default);
    Task<bool> CanOperateAsync(
        Guid userId,
        CancellationToken cancellationToken = default);
    Task<bool> CanSendAsync(
        Guid userId,
        CancellationToken cancellationToken = default);
    Task<IReadOnlyList<KepMessageListItemDto>> GetMessagesAsync(
        CancellationToken cancellationToken = default);
    /// <summary>
    /// Sending takes two steps: this call returns a DTO to be signed, and CompleteSendAsync later
    /// takes the resulting detached signature by kepMessageId.
    /// </summary>
    Task<KepPrepareForSignatureDto> PrepareSendAsync(
        Guid documentId,
        string recipient,
        string? subject,
        string? body,
        Guid userId,
        string performedBy,
        CancellationToken cancellationToken = default);
    /// <summary>
    /// certificateNationalId may be null.
    /// </summary>
    Task<KepCompleteResultDto> CompleteSendAsync(
        Guid kepMessageId,
        byte[] detachedSignature,
        string? certificateNationalId,
        Guid userId,
        string performedBy,
        CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns an int, and includeRecentRead has no default.
    /// </summary>
    Task<int> SynchronizeAsync(
        bool includeRecentRead,
        string performedBy,
        CancellationToken cancellationToken = default);
    Task RefreshEvidenceAsync(
        Guid kepMessageId,
        string performedBy,
        CancellationToken cancellationToken = default);
    Task RetryIncomingAsync(
        Guid kepMessageId,
        string performedBy,
        CancellationToken cancellationToken = default);
}
