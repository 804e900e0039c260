/*
 * Contract for moving documents through approval and incoming routing: sending, acting, the
 * physical print and wet-signature steps, withdrawing, forwarding, returning, filing, replying and
 * cancelling, plus per-user inbox, processed items, review, history and notification queries. Most
 * commands take both the acting user's id and a performedBy string, and incoming-route commands
 * are keyed by a route id rather than a document id.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IWorkflowService
{
    /// <summary>
    /// Unlike the other commands, this one identifies the actor only by the performedBy string,
    /// with no user id.
    /// </summary>
    Task<DocumentDto> SendForApprovalAsync(Guid documentId, string performedBy);
    Task<DocumentDto> DispatchIncomingAsync(Guid documentId, Guid performedByUserId, string performedBy);
    Task<DocumentDto> ProcessActionAsync(WorkflowActionDto dto, Guid performedByUserId, string performedBy);
    /// <summary>
    /// The three physical steps share PhysicalWorkflowActionResultDto as their result instead of
    /// returning a DocumentDto.
    /// </summary>
    Task<PhysicalWorkflowActionResultDto> MarkPhysicalPrintedAsync(Guid documentId, Guid performedByUserId, string performedBy);
    Task<PhysicalWorkflowActionResultDto> MarkAwaitingWetSignatureAsync(Guid documentId, Guid performedByUserId, string performedBy);
    Task<PhysicalWorkflowActionResultDto> CompleteWetSignatureAsync(Guid documentId, Guid performedByUserId, string performedBy);
    Task WithdrawDocumentAsync(Guid documentId, Guid performedByUserId, string performedBy);
    /// <summary>
    /// Boolean counterpart to WithdrawDocumentAsync, taking the same document and user ids.
    /// </summary>
    Task<bool> CanWithdrawDocumentAsync(Guid documentId, Guid performedByUserId);
    /// <summary>
    /// Keyed by a signatory id rather than a document or route id, with one target user and a note.
    /// </summary>
    Task ForwardAsync(Guid signatoryId, Guid targetUserId, string note, Guid performedByUserId, string performedBy);
    /// <summary>
    /// Takes a list of targets, unlike ReturnIncomingAsync, which names a single target user.
    /// </summary>
    Task ForwardIncomingAsync(Guid routeId, List<CreateDocumentRouteTargetDto> targets, string? note, Guid performedByUserId, string performedBy);
    Task ReturnIncomingAsync(Guid routeId, Guid targetUserId, string note, Guid performedByUserId, string performedBy);
    Task FileIncomingAsync(Guid routeId, string? note, Guid performedByUserId, string performedBy);
    /// <summary>
    /// autoFile is optional and defaults to true.
    /// </summary>
    Task<DocumentDto> CreateIncomingReplyDraftAsync(Guid routeId, DocumentType replyDocumentType, Guid performedByUserId, string performedBy, bool autoFile = true);
    Task CancelDocumentAsync(Guid documentId, string note, Guid performedByUserId, string performedBy);
    Task CancelIncomingAsync(Guid routeId, string note, Guid performedByUserId, string performedBy);
    Task<BulkWorkflowApproveResultDto> ProcessBulkApprovalAsync(BulkWorkflowApproveRequestDto dto, Guid performedByUserId, string performedBy);
    Task<IEnumerable<InboxItemDto>> GetInboxAsync(Guid userId);
    Task<IEnumerable<ProcessedDocumentItemDto>> GetProcessedItemsAsync(Guid userId);
    Task<DocumentReviewDto> GetReviewDetailAsync(Guid workItemId, Guid userId);
    /// <summary>
    /// The default body drops canViewAllDocuments and calls the two-argument overload, so an
    /// implementing class must override this overload for the flag to have any effect.
    /// </summary>
    Task<DocumentReviewDto> GetReviewDetailAsync(Guid workItemId, Guid userId, bool canViewAllDocuments) => GetReviewDetailAsync(workItemId, userId);
    Task<DocumentHistoryDto> GetDocumentHistoryAsync(Guid documentId, Guid userId);
    Task<IEnumerable<NotificationDto>> GetNotificationsAsync(Guid userId);
    Task MarkNotificationReadAsync(Guid notificationId, Guid userId);
    Task MarkAllNotificationsReadAsync(Guid userId);
    Task DeleteNotificationAsync(Guid notificationId, Guid userId);
    Task DeleteAllNotificationsAsync(Guid userId);
}
