/*
 * Loads a collaboration attachment through the unit of work and returns its bytes, content type
 * and file name only after confirming the caller is linked to the work task or internal message it
 * belongs to. Missing, document-bound or empty attachments yield null, while a failed permission
 * check throws instead.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

/// <summary>
/// İşbirliği bölümünde dosya eklentisi olarak yüklenmiş ağır içeriği (binary) yetkisine göre indirmeye hazırlar.
/// </summary>
public sealed class CollaborationAttachmentService : ICollaborationAttachmentService
{
    private readonly IUnitOfWork _uow;

    public CollaborationAttachmentService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    /// <summary>
    /// <c>attachmentId</c> ile eşleşen eki getirir; yalnız gerçekten ilgili akışa erişimi olan kullanıcıya binary döndürülür.
    /// </summary>
    public async Task<CollaborationDownloadDto?> DownloadAsync(Guid attachmentId, Guid userId)
    {
        var attachment = await _uow.CollaborationAttachments.GetByIdAsync(attachmentId);
        // Attachments tied to a document, or with null or zero-length content, are treated as not
        // downloadable here and return null before any permission query.
        if (attachment is null || attachment.DocumentId != null || attachment.Content is not { Length: > 0 })
            return null;

        // Stays false when the attachment has neither a task nor a message link, so such
        // attachments always end in the exception below.
        var authorized = false;

        // The task creator qualifies directly; otherwise an assignment row for this user on the
        // same task is required.
        if (attachment.WorkTaskId is { } workTaskId)
        {
            var task = await _uow.WorkTasks.GetByIdAsync(workTaskId);
            if (task is not null && task.CreatedByUserId == userId)
                authorized = true;
            else
            {
                var assignment = await _uow.WorkTaskAssignments.FirstOrDefaultAsync(x =>
                    x.WorkTaskId == attachment.WorkTaskId && x.AssignedUserId == userId);
                authorized = assignment is not null;
            }
        }

        // When both links are set, this block runs last and its outcome replaces the task result.
        if (attachment.InternalMessageId is { } messageId)
        {
            var message = await _uow.InternalMessages.GetByIdAsync(messageId);
            if (message is not null && message.SenderUserId == userId)
                authorized = true;
            else
            {
                var recipient = await _uow.InternalMessageRecipients.FirstOrDefaultAsync(x =>
                    x.InternalMessageId == attachment.InternalMessageId && x.RecipientUserId == userId);
                authorized = recipient is not null;
            }
        }

        if (!authorized)
            throw new UnauthorizedAccessException("Bu eki indirme yetkiniz yok.");

        // Content was already checked as non-empty, so the null-forgiving operator holds here.
        return new CollaborationDownloadDto(attachment.Content!, attachment.ContentType, attachment.FileName);
    }
}
