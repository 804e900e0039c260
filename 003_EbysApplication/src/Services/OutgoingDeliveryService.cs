/*
 * Manages outbound external deliveries of signed documents: it lists documents ready to send,
 * builds a detail page, saves a delivery preparation and moves KEP-channel deliveries through a
 * signature stage. All data goes through the shared unit of work, and every method that changes
 * state saves straight away. The usual order is GetEligibleDocumentsAsync, then GetDetailAsync,
 * then PrepareAsync (status Prepared), then SendViaKepAsync (which links a KEP message and sets
 * PendingSignature), then GetKepSignatureAccessAsync. The KEP methods also reconcile a delivery
 * with its linked message, marking it Sent or dropping the link and setting Failed through
 * MarkDeliveryForRetryAsync.
 */
using System.Linq.Expressions;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Ebys.Application.DTOs;
using Microsoft.Extensions.Logging;

namespace Ebys.Application.Services;

public class OutgoingDeliveryService : IOutgoingDeliveryService
{
    private readonly IUnitOfWork _uow;
    private readonly ISystemSettingService _systemSettingService;
    private readonly IKepIntegrationService _kepIntegrationService;
    private readonly ILogger<OutgoingDeliveryService> _logger;

    public OutgoingDeliveryService(IUnitOfWork uow, ISystemSettingService systemSettingService, IKepIntegrationService kepIntegrationService, ILogger<OutgoingDeliveryService> logger)
    {
        _uow = uow;
        _systemSettingService = systemSettingService;
        _kepIntegrationService = kepIntegrationService;
        _logger = logger;
    }

    /// <summary>
    /// Runs one signatory query and one delivery query for each candidate document, so the cost
    /// grows with the number of signed outbound external documents.
    /// </summary>
    public async Task<IEnumerable<OutgoingDeliveryListItemDto>> GetEligibleDocumentsAsync()
    {
        var documents = (await _uow.Documents.FindAsync(x =>
            x.DocumentType == DocumentType.OutboundExternal && x.Status == DocumentStatus.Signed)).OrderByDescending(x => x.CreatedDate).ToList();

        var result = new List<OutgoingDeliveryListItemDto>();
        foreach (var document in documents)
        {
            var signatories = (await _uow.DocumentSignatories.FindAsync(x => x.DocumentId == document.Id)).ToList();
            // A document with no signatory rows is skipped, as is one where any signatory is not
            // Signed, even though the document status itself is Signed.
            if (signatories.Count == 0 || signatories.Any(x => x.Status != SignatoryStatus.Signed))
            {
                continue;
            }

            var deliveries = (await _uow.OutgoingDeliveries.FindAsync(x => x.DocumentId == document.Id)).ToList();
            // The recipient falls back to Title only when RecipientText is null, not when it is
            // empty. For example, three deliveries with one Prepared give a total of 3 and a
            // prepared count of 1.
            result.Add(new OutgoingDeliveryListItemDto(document.Id, document.DocumentNumber, document.Subject, document.RecipientText ?? document.Title, document.CreatedDate, deliveries.Count, deliveries.Count(x => x.Status == OutgoingDeliveryStatus.Prepared)));
        }

        return result;
    }

    public async Task<OutgoingDeliveryPageDto?> GetDetailAsync(Guid documentId)
    {
        // Unlike PrepareAsync, this method does not check the document type or status, so any
        // existing document produces a page.
        var document = await _uow.Documents.GetByIdAsync(documentId);
        if (document == null)
        {
            return null;
        }

        // Matches an external recipient only by exact Name equality with RecipientText. The email
        // and KEP address shown come from that match and are null when there is none.
        var externalRecipient = await ResolveExternalRecipientAsync(document.RecipientText);
        var template = await _systemSettingService.GetNotificationTemplateSettingsAsync();

        var displayedEmail = externalRecipient?.Email;
        var displayedKepAddress = externalRecipient?.KepAddress;

        var deliveries = new List<OutgoingDeliveryDto>();
        // Orders deliveries newest first by PreparedAt, using CreatedDate for rows that were never
        // prepared.
        foreach (var delivery in (await _uow.OutgoingDeliveries.FindAsync(x => x.DocumentId == documentId)).OrderByDescending(x => x.PreparedAt ?? x.CreatedDate))
        {
            var preparedByUser = await _uow.Users.GetByIdAsync(delivery.PreparedByUserId);
            // Loads the KEP message only when one is linked. An id with no matching message leaves
            // the status and operator null.
            var kepMessage = delivery.KepMessageId.HasValue
                ? await _uow.KepMessages.GetByIdAsync(delivery.KepMessageId.Value)
                : null;
            deliveries.Add(new OutgoingDeliveryDto(
                delivery.Id,
                delivery.DocumentId,
                document.DocumentNumber,
                document.Subject,
                document.RecipientText ?? document.Title,
                delivery.Channel,
                delivery.Status,
                delivery.Note,
                delivery.RecipientAddress,
                delivery.Subject,
                delivery.MessageHtml ?? string.Empty,
                true,
                true,
                delivery.PreparedAt,
                preparedByUser?.FullName ?? delivery.CreatedBy,
                delivery.ErrorMessage)
            {
                KepMessageId = delivery.KepMessageId,
                KepMessageStatus = kepMessage?.Status,
                KepOperatorUserId = kepMessage?.OperatorUserId
            });
        }

        // When no delivery exists, a draft is shown instead. It has Guid.Empty as its id, the
        // Email channel and NotPrepared status, and is filled from the matched recipient and the
        // notification templates. Nothing is saved, so PrepareAsync receives it without an Id and
        // creates a new row.
        if (!deliveries.Any())
        {
            deliveries.Add(new OutgoingDeliveryDto(
                Guid.Empty,
                document.Id,
                document.DocumentNumber,
                document.Subject,
                document.RecipientText ?? document.Title,
                OutgoingDeliveryChannel.Email,
                OutgoingDeliveryStatus.NotPrepared,
                externalRecipient?.Name,
                externalRecipient?.Email ?? string.Empty,
                template.SubjectTemplate.Replace("{{EventName}}", "Giden Evrak", StringComparison.Ordinal).Replace("{{DocumentNumber}}", document.DocumentNumber, StringComparison.Ordinal),
                template.HtmlTemplate.Replace("{{DocumentNumber}}", document.DocumentNumber, StringComparison.Ordinal).Replace("{{Subject}}", document.Subject, StringComparison.Ordinal).Replace("{{EventName}}", "gönderim hazırlığı", StringComparison.Ordinal).Replace("{{Message}}", "Belge dış gönderime hazırlanmıştır.", StringComparison.Ordinal).Replace("{{DocumentLink}}", $"/Document/View/{document.Id}", StringComparison.Ordinal),
                true,
                true));
        }

        // Groups attachments by role first and then by their order within each role.
        var attachments = (await _uow.DocumentAttachments.FindAsync(x => x.DocumentId == document.Id))
            .OrderBy(x => x.AttachmentRole)
            .ThenBy(x => x.Order)
            .ToList();

        var attachmentDtos = attachments
            .Select(x => new DocumentAttachmentDto(
                x.Id,
                x.FileName,
                x.Description,
                x.Order,
                x.FileSizeBytes,
                x.ContentType,
                x.AttachmentRole))
            .ToList();

        var interests = (await _uow.DocumentInterests.FindAsync(x => x.DocumentId == document.Id))
            .OrderBy(x => x.Order)
            .ToList();

        // Distinct ensures an interest attachment shared by several interest rows is loaded only
        // once.
        var interestAttachmentIds = interests
            .Where(x => x.InterestAttachmentId.HasValue)
            .Select(x => x.InterestAttachmentId!.Value)
            .Distinct()
            .ToList();

        // Ids with no stored attachment are simply left out, so the mapping below gives a null
        // file name and source type for them.
        var interestAttachments = new Dictionary<Guid, InterestAttachment>();
        foreach (var attachmentId in interestAttachmentIds)
        {
            var attachment = await _uow.InterestAttachments.GetByIdAsync(attachmentId);
            if (attachment != null)
            {
                interestAttachments[attachment.Id] = attachment;
            }
        }

        // A local function that reads the dictionary filled above, so it must run only after that
        // loop has finished.
        DocumentInterestItemDto MapInterest(DocumentInterest x)
        {
            var attachment = x.InterestAttachmentId.HasValue && interestAttachments.TryGetValue(x.InterestAttachmentId.Value, out var found)
                ? found
                : null;
            return new DocumentInterestItemDto(
                x.Id,
                x.RelatedDocumentId,
                x.InterestAttachmentId,
                attachment?.FileName,
                attachment?.SourceType,
                x.Text,
                x.Order);
        }

        var interestItems = interests.Select(MapInterest).ToList();

        return new OutgoingDeliveryPageDto(document.Id, document.DocumentNumber, document.Subject, document.RecipientText ?? document.Title, displayedEmail, displayedKepAddress, deliveries)
        {
            Attachments = attachmentDtos,
            InterestItems = interestItems
        };
    }

    public async Task<OutgoingDeliveryDto> PrepareAsync(SaveOutgoingDeliveryDto dto, Guid preparedByUserId, string preparedBy)
    {
        ArgumentNullException.ThrowIfNull(dto);
        // Preparation is allowed only for signed outbound external documents. Otherwise it throws
        // before any address or message validation.
        var document = await _uow.Documents.GetByIdAsync(dto.DocumentId) ?? throw new InvalidOperationException("Belge bulunamadı.");
        if (document.DocumentType != DocumentType.OutboundExternal || document.Status != DocumentStatus.Signed)
        {
            throw new InvalidOperationException("Yalnız imzası tamamlanmış kurum dışı yazışmalar hazırlanabilir.");
        }

        ValidateRecipient(dto.Channel, dto.TargetAddress);
        ValidateMessage(dto.Channel, dto.MailSubject, dto.MessageBody);

        // With an Id, the existing row must exist or the method throws. Without one, a new row is
        // created and tied to the document and the preparing user.
        var entity = dto.Id.HasValue ? await _uow.OutgoingDeliveries.GetByIdAsync(dto.Id.Value) ?? throw new InvalidOperationException("Giden evrak kaydı bulunamadı.") : new OutgoingDelivery { DocumentId = dto.DocumentId, PreparedByUserId = preparedByUserId, CreatedBy = preparedBy };
        // Stops an Id that belongs to another document from being edited through this document. It
        // reports the same not-found error.
        if (entity.DocumentId != dto.DocumentId)
        {
            throw new InvalidOperationException("Giden evrak kaydı bulunamadı.");
        }
        // Rows in PendingSignature or Sent are frozen. Prepared, Failed and other states can be
        // prepared again.
        if (entity.Status is OutgoingDeliveryStatus.PendingSignature or OutgoingDeliveryStatus.Sent)
        {
            throw new InvalidOperationException("İmza süreci başlamış veya gönderilmiş KEP hazırlığı değiştirilemez.");
        }

        entity.Channel = dto.Channel;
        entity.Status = OutgoingDeliveryStatus.Prepared;
        // A null address becomes an empty string, which ValidateRecipient accepts only for the
        // print and fax channels.
        entity.RecipientAddress = dto.TargetAddress?.Trim() ?? string.Empty;
        entity.Subject = (dto.MailSubject ?? string.Empty).Trim();
        entity.MessageHtml = (dto.MessageBody ?? string.Empty).Trim();
        // The recipient name is stored in Note. A blank or whitespace name is stored as null.
        entity.Note = string.IsNullOrWhiteSpace(dto.RecipientName) ? null : dto.RecipientName.Trim();
        entity.PreparedByUserId = preparedByUserId;
        entity.PreparedAt = DateTime.UtcNow;
        // Clears any earlier error, so re-preparing a Failed delivery drops its failure text.
        entity.ErrorMessage = null;
        entity.UpdatedBy = preparedBy;

        // Only new rows are added. An existing row gets no explicit Update call here, unlike in
        // the KEP methods.
        if (!dto.Id.HasValue)
        {
            await _uow.OutgoingDeliveries.AddAsync(entity);
        }

        await _uow.SaveChangesAsync();

        var preparedByUser = await _uow.Users.GetByIdAsync(preparedByUserId);

        // The recipient name, include flags and ExternalRecipientId come from the request, because
        // the assignments above do not store them on the entity.
        return new OutgoingDeliveryDto(entity.Id, entity.DocumentId, document.DocumentNumber, document.Subject, document.RecipientText ?? document.Title, entity.Channel, entity.Status, dto.RecipientName, entity.RecipientAddress, entity.Subject, entity.MessageHtml ?? string.Empty, dto.IncludeMainDocument, dto.IncludeAttachments, entity.PreparedAt, preparedByUser?.FullName ?? preparedBy, entity.ErrorMessage)
        {
            ExternalRecipientId = dto.ExternalRecipientId
        };
    }

    private async Task<ExternalRecipient?> ResolveExternalRecipientAsync(string? recipientText)
    {
        // A blank recipient text returns null without running a query.
        if (string.IsNullOrWhiteSpace(recipientText))
        {
            return null;
        }

        return await _uow.ExternalRecipients.FirstOrDefaultAsync(x => x.Name == recipientText);
    }

    /// <summary>
    /// Print and fax need no address. Email, Edevlet and KEP need an '@'. Ual and OtherSystem need
    /// at least 5 characters after trimming, and MngaKargo and Ptt need at least 10. Any other
    /// channel passes once the address is not blank. For example, " a@b " trims to "a@b" and passes
    /// the email check.
    /// </summary>
    private static void ValidateRecipient(OutgoingDeliveryChannel channel, string? recipientAddress)
    {
        if (channel is OutgoingDeliveryChannel.PrintForSending or OutgoingDeliveryChannel.Fax)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(recipientAddress))
        {
            throw new InvalidOperationException("Hedef adres zorunludur.");
        }

        var address = recipientAddress.Trim();
        switch (channel)
        {
            case OutgoingDeliveryChannel.Email:
            case OutgoingDeliveryChannel.Edevlet:
            case OutgoingDeliveryChannel.Kep:
                if (!address.Contains('@', StringComparison.Ordinal)) throw new InvalidOperationException("Geçerli bir adres giriniz.");
                break;
            case OutgoingDeliveryChannel.Ual:
            case OutgoingDeliveryChannel.OtherSystem:
                if (address.Length < 5) throw new InvalidOperationException("Geçerli bir elektronik teslim adresi giriniz.");
                break;
            case OutgoingDeliveryChannel.MngaKargo:
            case OutgoingDeliveryChannel.Ptt:
                if (address.Length < 10) throw new InvalidOperationException("Posta veya kargo için açık adres zorunludur.");
                break;
        }
    }
    /// <summary>
    /// Reconciles any existing KEP link first, then asks the integration service to prepare a new
    /// message and links it. The result never reports success unless the linked message is already
    /// in a sent state.
    /// </summary>
    public async Task<KepSendResultDto> SendViaKepAsync(Guid outgoingDeliveryId, Guid senderUserId, string sentBy)
    {
        var delivery = await _uow.OutgoingDeliveries.GetByIdAsync(outgoingDeliveryId)
            ?? throw new InvalidOperationException("Giden evrak hazırlığı bulunamadı.");

        if (delivery.Channel != OutgoingDeliveryChannel.Kep)
        {
            throw new InvalidOperationException("Yalnız KEP kanalıyla kaydedilmiş hazırlıklar KEP üzerinden gönderilebilir.");
        }

        if (delivery.Status == OutgoingDeliveryStatus.Sent)
        {
            throw new InvalidOperationException("Bu KEP hazırlığı daha önce gönderilmiş.");
        }

        // Only a PendingSignature row with a link is reconciled. A PendingSignature row without a
        // link falls through and is rejected by the status check below.
        if (delivery.Status == OutgoingDeliveryStatus.PendingSignature && delivery.KepMessageId.HasValue)
        {
            var linkedMessage = await _uow.KepMessages.GetByIdAsync(delivery.KepMessageId.Value);
            // The link is ready to sign when the message is Signed and has both a MIME hash and a
            // provider message id.
            if (linkedMessage is not null
                && linkedMessage.Status == KepMessageStatus.Signed
                && !string.IsNullOrWhiteSpace(linkedMessage.MimeHashBase64)
                && !string.IsNullOrWhiteSpace(linkedMessage.ProviderMessageId))
            {
                // If the same user asks again, the pending message is returned unchanged. For
                // another user the link is dropped and the row set to Failed, so it goes on to a
                // new preparation for that user. The block at 313 is skipped because the link is
                // already null.
                if (linkedMessage.OperatorUserId == senderUserId)
                {
                    return new KepSendResultDto(false, linkedMessage.Id, null, "KEP iletisi NES imzası bekliyor.", null);
                }

                await MarkDeliveryForRetryAsync(delivery, "Önceki KEP hazırlığı başka bir kullanıcıya ait. Bu kullanıcı için yeni hazırlık başlatılıyor.", sentBy);
            }
            else if (linkedMessage is not null && IsSentStatus(linkedMessage.Status))
            {
                // The provider already reports the message as sent, so the delivery is marked Sent
                // and the stored KepId and send time are returned.
                delivery.Status = OutgoingDeliveryStatus.Sent;
                delivery.ErrorMessage = null;
                delivery.UpdatedBy = sentBy;
                _uow.OutgoingDeliveries.Update(delivery);
                await _uow.SaveChangesAsync();

                return new KepSendResultDto(true, linkedMessage.Id, linkedMessage.KepId, null, linkedMessage.SentAtUtc);
            }
            else if (linkedMessage is not null)
            {
                if (linkedMessage.Status == KepMessageStatus.Signed)
                {
                    // A Signed message missing its hash or provider id is changed to Error. That
                    // makes it retryable, and the change is saved with the delivery save below.
                    linkedMessage.Status = KepMessageStatus.Error;
                    linkedMessage.ErrorCode = "INVALID_SIGNATURE_STATE";
                    linkedMessage.ErrorMessage = "KEP imza hazırlığında hash veya sağlayıcı ileti kimliği eksik.";
                    linkedMessage.UpdatedBy = sentBy;
                    _uow.KepMessages.Update(linkedMessage);
                }
                // Any other message state counts as still being processed by the provider, so the
                // method throws and changes nothing.
                if (!IsRetryableStatus(linkedMessage.Status))
                {
                    throw new InvalidOperationException("KEP iletisi sağlayıcı tarafından işleniyor. İşlem tamamlandıktan sonra tekrar deneyiniz.");
                }
            }
            // Reached when the linked message is missing or retryable. The link is cleared and the
            // row marked Failed, keeping the message's error text if there is one, so the check
            // below lets it through.
            if (delivery.KepMessageId.HasValue)
            {
                delivery.KepMessageId = null;
                delivery.Status = OutgoingDeliveryStatus.Failed;
                delivery.ErrorMessage = linkedMessage?.ErrorMessage ?? "Bağlı KEP imza kaydı bulunamadı; gönderim yeniden başlatılmalıdır.";
                delivery.UpdatedBy = sentBy;
                _uow.OutgoingDeliveries.Update(delivery);
                await _uow.SaveChangesAsync();
            }
        }

        // Only Prepared or Failed rows may start a new KEP preparation.
        if (delivery.Status is not (OutgoingDeliveryStatus.Prepared or OutgoingDeliveryStatus.Failed))
        {
            throw new InvalidOperationException("KEP gönderimi için hazırlık kaydı hazır durumda olmalıdır.");
        }

        // Stored values are checked again because they are passed unchanged to the integration
        // service.
        ValidateRecipient(delivery.Channel, delivery.RecipientAddress);
        ValidateMessage(delivery.Channel, delivery.Subject, delivery.MessageHtml);
        var prepared = await _kepIntegrationService.PrepareSendAsync(delivery.DocumentId, delivery.RecipientAddress, delivery.Subject, delivery.MessageHtml ?? string.Empty, senderUserId, sentBy);
        // If another delivery is already linked to the message id that was returned, this row is
        // canceled without a link and work continues on the existing message. The result still
        // carries that message id.
        var duplicate = await _uow.OutgoingDeliveries.FirstOrDefaultAsync(x => x.KepMessageId == prepared.KepMessageId && x.Id != delivery.Id);
        if (duplicate is not null)
        {
            delivery.KepMessageId = null;
            delivery.Status = OutgoingDeliveryStatus.Canceled;
            delivery.ErrorMessage = "Aynı belge ve alıcı için mevcut KEP imza işlemi üzerinden devam ediliyor.";
            delivery.UpdatedBy = sentBy;
            _uow.OutgoingDeliveries.Update(delivery);
            await _uow.SaveChangesAsync();
            return new KepSendResultDto(false, prepared.KepMessageId, null, "KEP iletisi NES imzası bekliyor.", null);
        }

        // Links the new message and waits for signature. The result reports false because sending
        // happens only after signing.
        delivery.KepMessageId = prepared.KepMessageId;
        delivery.Status = OutgoingDeliveryStatus.PendingSignature;
        delivery.ErrorMessage = null;
        delivery.UpdatedBy = sentBy;
        _uow.OutgoingDeliveries.Update(delivery);
        await _uow.SaveChangesAsync();

        return new KepSendResultDto(false, prepared.KepMessageId, null, "KEP iletisi NES imzası bekliyor.", null);
    }

    /// <summary>
    /// Decides whether userId may sign the message and returns its hash when it is ready. Along the
    /// way it updates the linked delivery to Sent, or to Failed for a retry.
    /// </summary>
    public async Task<KepSignatureAccessDto> GetKepSignatureAccessAsync(Guid kepMessageId, Guid userId, string updatedBy)
    {
        var message = await _uow.KepMessages.GetByIdAsync(kepMessageId);
        var delivery = await _uow.OutgoingDeliveries.FirstOrDefaultAsync(x => x.KepMessageId == kepMessageId);
        // The document id comes from the message, or from the delivery when the message is
        // missing.
        var documentId = message?.DocumentId ?? delivery?.DocumentId;
        if (message is null)
        {
            if (delivery is not null)
            {
                // A delivery pointing at a message that no longer exists is set to Failed with its
                // link cleared, so SendViaKepAsync can start again.
                await MarkDeliveryForRetryAsync(delivery, "Bağlı KEP imza kaydı bulunamadı. Gönderimi yeniden başlatınız.", updatedBy);
            }
            return UnavailableSignature(kepMessageId, documentId, "KEP imza kaydı bulunamadı. Gönderimi yeniden başlatınız.");
        }
        // The operator check comes before any state change, so another user's request leaves the
        // message and delivery untouched.
        if (message.OperatorUserId != userId)
        {
            return UnavailableSignature(kepMessageId, documentId, "Bu KEP iletisi başka bir kullanıcı tarafından imzalanmak üzere hazırlanmış.");
        }
        if (message.Status == KepMessageStatus.Signed && !string.IsNullOrWhiteSpace(message.MimeHashBase64) && !string.IsNullOrWhiteSpace(message.ProviderMessageId))
        {
            return new KepSignatureAccessDto(true, message.Id, documentId, message.Subject ?? "KEP iletisi", message.RecipientAddress ?? string.Empty, message.MimeHashBase64, null);
        }
        if (message.Status == KepMessageStatus.Signed)
        {
            // The same repair as in SendViaKepAsync. The change is only staged here and is
            // persisted by a later branch that saves.
            message.Status = KepMessageStatus.Error;
            message.ErrorCode = "INVALID_SIGNATURE_STATE";
            message.ErrorMessage = "KEP imza hazırlığında hash veya sağlayıcı ileti kimliği eksik.";
            message.UpdatedBy = updatedBy;
            _uow.KepMessages.Update(message);
        }
        if (delivery is not null && IsSentStatus(message.Status))
        {
            delivery.Status = OutgoingDeliveryStatus.Sent;
            delivery.ErrorMessage = null;
            delivery.UpdatedBy = updatedBy;
            _uow.OutgoingDeliveries.Update(delivery);
            await _uow.SaveChangesAsync();
            return UnavailableSignature(kepMessageId, documentId, "KEP iletisi daha önce gönderilmiş.");
        }
        // A retryable message, or one with no hash, sends the delivery back to Failed so it can be
        // prepared again. The message's own error text is used when present.
        if (delivery is not null && (IsRetryableStatus(message.Status) || string.IsNullOrWhiteSpace(message.MimeHashBase64)))
        {
            var error = message.ErrorMessage ?? "KEP imza hazırlığı geçersiz durumda. Gönderimi yeniden başlatınız.";
            await MarkDeliveryForRetryAsync(delivery, error, updatedBy);
            return UnavailableSignature(kepMessageId, documentId, error);
        }
        // Every remaining state is treated as still being processed by the provider, and nothing
        // is changed.
        return UnavailableSignature(kepMessageId, documentId, "KEP iletisi sağlayıcı tarafından işleniyor. Lütfen kısa bir süre sonra tekrar deneyiniz.");
    }

    /// <summary>
    /// Clears the link, sets Failed and saves at once, which also saves any changes already staged
    /// on the unit of work.
    /// </summary>
    private async Task MarkDeliveryForRetryAsync(OutgoingDelivery delivery, string errorMessage, string updatedBy)
    {
        delivery.KepMessageId = null;
        delivery.Status = OutgoingDeliveryStatus.Failed;
        // Limits the stored error to 1000 characters. For example, a 1200-character message keeps
        // only its first 1000.
        delivery.ErrorMessage = errorMessage.Length <= 1000 ? errorMessage : errorMessage[..1000];
        delivery.UpdatedBy = updatedBy;
        _uow.OutgoingDeliveries.Update(delivery);
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Unavailable results carry no hash and empty subject and recipient, but keep the ids so the
    /// caller can point back to the document.
    /// </summary>
    private static KepSignatureAccessDto UnavailableSignature(Guid kepMessageId, Guid? documentId, string errorMessage)
        => new(false, kepMessageId, documentId, string.Empty, string.Empty, null, errorMessage);

    /// <summary>
    /// States from which a new KEP preparation may be started.
    /// </summary>
    private static bool IsRetryableStatus(KepMessageStatus status)
        => status is KepMessageStatus.Pending or KepMessageStatus.Failed
            or KepMessageStatus.Canceled or KepMessageStatus.Error;

    /// <summary>
    /// States that count as already sent. A delivery linked to one of these is marked Sent.
    /// </summary>
    private static bool IsSentStatus(KepMessageStatus status)
        => status is KepMessageStatus.Sent or KepMessageStatus.Accepted
            or KepMessageStatus.Delivered or KepMessageStatus.Received
            or KepMessageStatus.ProviderClosed;

    /// <summary>
    /// Only the KEP channel is checked here. Its subject must not be blank and must be at most 300
    /// characters after trimming, and its body must not be blank. For example, a 305-character
    /// subject with five leading spaces trims to 300 and passes.
    /// </summary>
    private static void ValidateMessage(OutgoingDeliveryChannel channel, string? subject, string? messageBody)
    {
        if (channel != OutgoingDeliveryChannel.Kep)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(subject))
        {
            throw new InvalidOperationException("KEP konusu zorunludur.");
        }

        if (subject.Trim().Length > 300)
        {
            throw new InvalidOperationException("KEP konusu en fazla 300 karakter olabilir.");
        }

        if (string.IsNullOrWhiteSpace(messageBody))
        {
            throw new InvalidOperationException("KEP ileti detayı zorunludur.");
        }
    }
}
