/*
 * Request and result records for internal conversations: starting one with a title and user, role
 * or department targets, sending a message with documents and uploads, delivering it to
 * recipients, summarizing unread header state and returning file downloads.
 */
using System.ComponentModel.DataAnnotations;

namespace Ebys.Application.DTOs;

public record StartInternalConversationDto(
    [param: Required, MaxLength(120)] string Title)
{
    /// <summary>
    /// Each list starts empty, so an omitted one is empty rather than null.
    /// </summary>
    public List<Guid> UserIds { get; init; } = [];
    public List<Guid> RoleIds { get; init; } = [];
    public List<Guid> DepartmentIds { get; init; } = [];
}

public record SendInternalConversationMessageDto(
    [param: Required] Guid ConversationId,
    [param: MaxLength(10000)] string Body)
{
    public List<Guid> DocumentIds { get; init; } = [];
    public List<CollaborationUploadDto> Uploads { get; init; } = [];
}

public record InternalMessageDeliveryDto(
    InternalConversationMessageDto Message,
    IReadOnlyList<Guid> RecipientUserIds,
    string ConversationTitle,
    int SenderUnreadCount = 0);

public record InternalMessageHeaderSummaryDto(
    int UnreadCount,
    IReadOnlyList<InternalConversationListItemDto> Conversations);

public record CollaborationDownloadDto(
    byte[] Content,
    string ContentType,
    string FileName);
