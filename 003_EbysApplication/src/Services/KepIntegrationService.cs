/*
 * Prepares an outgoing KEP message for signing. PrepareSendAsync checks the recipient, the active
 * configuration, the user's send permission and the document, then finds or creates the KepMessage
 * row for this operation. It picks the package to send, decrypts the provider settings and asks
 * the provider chosen by code to build the message. The hash and provider message id are saved for
 * the signer, or on failure the error is recorded, saved and then thrown.
 */
using System.Security.Cryptography;
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Microsoft.AspNetCore.DataProtection;

namespace Ebys.Application.Services;

/// <summary>
/// KEP sending over the KEP entities. The provider is picked by the active configuration's
/// provider code; its settings are kept protected in ProviderSettingsEncrypted (a JSON object of
/// name/value pairs, protected with the purpose below).
/// </summary>
public class KepIntegrationService : IKepIntegrationService
{
    /// <summary>
    /// Must match the purpose used when the settings were protected; a different purpose makes
    /// Unprotect fail, which ReadProviderSettings reports as unreadable settings.
    /// </summary>
    public const string ProviderSettingsProtectionPurpose = "Ebys.Kep.ProviderSettings";
    /// <summary>
    /// Returned with each preparation to name the hash algorithm of MimeHashBase64.
    /// </summary>
    public const string HashAlgorithm = "SHA-256";

    private readonly IUnitOfWork _uow;
    private readonly IKepProviderFactory _providerFactory;
    private readonly IDataProtector _settingsProtector;

    public KepIntegrationService(IUnitOfWork uow, IKepProviderFactory providerFactory, IDataProtectionProvider dataProtectionProvider)
    {
        _uow = uow;
        _providerFactory = providerFactory;
        _settingsProtector = dataProtectionProvider.CreateProtector(ProviderSettingsProtectionPurpose);
    }

    public async Task<KepPrepareForSignatureDto> PrepareSendAsync(
        Guid documentId,
        string recipient,
        string? subject,
        string? body,
        Guid userId,
        string performedBy,
        CancellationToken cancellationToken = default)
    {
        if (string.IsNullOrWhiteSpace(recipient))
        {
            throw new InvalidOperationException("KEP alıcı adresi zorunludur.");
        }

        var configuration = await _uow.KepConfigurations.FirstOrDefaultAsync(x => x.IsActive)
            ?? throw new InvalidOperationException("Etkin bir KEP yapılandırması bulunamadı.");
        // Permission is per configuration, so a user allowed under another, inactive configuration
        // is refused here.
        var authorization = await _uow.KepUserAuthorizations.FirstOrDefaultAsync(x =>
            x.KepConfigurationId == configuration.Id && x.UserId == userId && x.CanSend);
        if (authorization is null)
        {
            throw new UnauthorizedAccessException("Bu kullanıcının KEP gönderme yetkisi bulunmuyor.");
        }

        var document = await _uow.Documents.GetByIdAsync(documentId)
            ?? throw new InvalidOperationException("Belge bulunamadı.");
        var address = recipient.Trim();

        // One send of a document to a recipient by one operator is one operation: a preparation
        // still waiting for this operator's signature is handed back instead of a second one, and
        // a failed one is tried again on the same row.
        var operationKey = $"send:{document.Id:N}:{address.ToLowerInvariant()}:{userId:N}";
        // Only unfinished rows are candidates, newest first, so once a send has moved past these
        // states a new call creates a fresh row.
        var message = (await _uow.KepMessages.FindAsync(x =>
                x.OperationKey == operationKey &&
                x.Direction == KepMessageDirection.Outgoing &&
                (x.Status == KepMessageStatus.AwaitingSignature || x.Status == KepMessageStatus.Failed ||
                 x.Status == KepMessageStatus.Exception || x.Status == KepMessageStatus.Pending)))
            .OrderByDescending(x => x.CreatedDate)
            .FirstOrDefault();
        // An awaiting row is handed back only when it has both a hash and a provider id; one
        // missing either is prepared again on the same row.
        if (message is { Status: KepMessageStatus.AwaitingSignature }
            && !string.IsNullOrWhiteSpace(message.MimeHashBase64)
            && !string.IsNullOrWhiteSpace(message.ProviderMessageId))
        {
            return new KepPrepareForSignatureDto(message.Id, message.MimeHashBase64, HashAlgorithm, message.ProviderMessageId);
        }

        // The package is looked up after the reuse check, so handing back a pending preparation
        // does not depend on it.
        var package = await FindPackageAsync(document.Id)
            ?? throw new InvalidOperationException("Belgenin KEP ile gönderilecek dondurulmuş sürümü bulunamadı.");

        var isNew = message is null;
        message ??= new KepMessage
        {
            KepConfigurationId = configuration.Id,
            Direction = KepMessageDirection.Outgoing,
            MessageType = KepMessageType.EYazisma,
            DocumentId = document.Id,
            OperationKey = operationKey,
            CreatedBy = performedBy
        };
        // Earlier hash, provider id and error values are cleared so a retry cannot return stale
        // data, and each preparation adds one to AttemptCount.
        message.Status = KepMessageStatus.Pending;
        message.OperatorUserId = userId;
        message.Subject = subject?.Trim();
        message.SenderAddress = configuration.AccountAddress;
        message.RecipientAddress = address;
        message.EypPackageId = package.Id.ToString();
        message.MimeHashBase64 = null;
        message.ProviderMessageId = null;
        message.AttemptCount++;
        message.ErrorCode = null;
        message.ErrorMessage = null;
        message.UpdatedBy = performedBy;

        KepPrepareResultDto result;
        try
        {
            // Provider lookup and settings decryption sit inside the try, so their errors are
            // stored on the row as PROVIDER_ERROR. Cancellation is let through and nothing is
            // saved.
            var provider = _providerFactory.GetRequired(configuration.ProviderCode);
            var context = new KepProviderContextDto(configuration.Endpoint, configuration.AccountAddress, ReadProviderSettings(configuration), configuration.MaximumPackageBytes);
            result = await provider.PrepareAsync(context, new KepPrepareRequestDto(address, message.Subject, body, message.EypPackageId, package.FileContent), cancellationToken);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            result = new KepPrepareResultDto(false, null, null, "PROVIDER_ERROR", ex.Message);
        }

        // A result flagged successful but lacking the hash or the provider id is still recorded as
        // a failure.
        if (result.Success && !string.IsNullOrWhiteSpace(result.MimeHashBase64) && !string.IsNullOrWhiteSpace(result.ProviderMessageId))
        {
            message.Status = KepMessageStatus.AwaitingSignature;
            message.MimeHashBase64 = result.MimeHashBase64;
            message.ProviderMessageId = result.ProviderMessageId;
        }
        else
        {
            message.Status = KepMessageStatus.Failed;
            message.ErrorCode = result.ErrorCode ?? "PREPARE_FAILED";
            message.ErrorMessage = result.ErrorMessage ?? "KEP sağlayıcısı iletiyi hazırlayamadı.";
        }

        if (isNew)
        {
            await _uow.KepMessages.AddAsync(message);
        }
        else
        {
            _uow.KepMessages.Update(message);
        }
        // The row is saved before a failure is thrown, so the error is kept and the next call
        // retries on this row.
        await _uow.SaveChangesAsync();

        if (message.Status == KepMessageStatus.Failed)
        {
            throw new InvalidOperationException($"KEP iletisi hazırlanamadı: {message.ErrorMessage}");
        }

        // Reaching here means the status is AwaitingSignature, which is set only together with a
        // non-blank hash.
        return new KepPrepareForSignatureDto(message.Id, message.MimeHashBase64!, HashAlgorithm, message.ProviderMessageId);
    }

    /// <summary>
    /// The package sent is the document's signed EYP package when one was frozen, otherwise its
    /// latest frozen rendition that was not rejected or cancelled.
    /// </summary>
    private async Task<DocumentArtifact?> FindPackageAsync(Guid documentId)
    {
        // Artifacts with empty content are skipped. Sorting descending on the boolean puts a
        // signed EYP package first, then higher revisions, then later freeze times.
        return (await _uow.DocumentArtifacts.FindAsync(x => x.DocumentId == documentId))
            .Where(x => x.ArtifactKind is not (DocumentArtifactKind.Rejected or DocumentArtifactKind.Cancelled) && x.FileContent.Length > 0)
            .OrderByDescending(x => x.ArtifactKind == DocumentArtifactKind.SignedEypPackage)
            .ThenByDescending(x => x.RevisionNumber)
            .ThenByDescending(x => x.FrozenAt)
            .FirstOrDefault();
    }

    private IReadOnlyDictionary<string, string> ReadProviderSettings(KepConfiguration configuration)
    {
        // No stored settings gives an empty, case-insensitive dictionary instead of an error.
        if (string.IsNullOrWhiteSpace(configuration.ProviderSettingsEncrypted))
        {
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        try
        {
            var json = _settingsProtector.Unprotect(configuration.ProviderSettingsEncrypted);
            // A JSON null gives an empty set, and the copy makes setting names case-insensitive
            // for providers.
            var values = JsonSerializer.Deserialize<Dictionary<string, string>>(json) ?? [];
            return new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase);
        }
        catch (Exception ex) when (ex is CryptographicException or JsonException)
        {
            throw new InvalidOperationException("KEP sağlayıcı ayarları çözülemedi; ayarlar yeniden girilmelidir.", ex);
        }
    }

    public Task<KepConfigurationDto> GetConfigurationAsync(bool includeSecrets = false, CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task SaveConfigurationAsync(KepConfigurationDto configuration, Guid? userId, string performedBy, CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task<KepConnectionTestResultDto> TestConnectionAsync(CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task<bool> CanOperateAsync(Guid userId, CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task<bool> CanSendAsync(Guid userId, CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task<IReadOnlyList<KepMessageListItemDto>> GetMessagesAsync(CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task<KepCompleteResultDto> CompleteSendAsync(Guid kepMessageId, byte[] detachedSignature, string? certificateNationalId, Guid userId, string performedBy, CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task<int> SynchronizeAsync(bool includeRecentRead, string performedBy, CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task RefreshEvidenceAsync(Guid kepMessageId, string performedBy, CancellationToken cancellationToken = default)
        => throw new NotSupportedException();

    public Task RetryIncomingAsync(Guid kepMessageId, string performedBy, CancellationToken cancellationToken = default)
        => throw new NotSupportedException();
}
