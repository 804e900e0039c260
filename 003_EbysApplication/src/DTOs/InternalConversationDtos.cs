/*
 * Immutable records carry internal conversation data between layers: list rows with unread counts,
 * single messages with read tallies and attachments, a detail view that bundles participants and
 * messages, and a creation request that names recipients and attachments.
 */
namespace Ebys.Application.DTOs;

public record InternalConversationListItemDto(
    Guid ConversationId,
    string Title,
    bool IsGroup,
    string LastMessagePreview,
    DateTime LastMessageAt,
    int UnreadCount,
    IReadOnlyList<InternalConversationParticipantDto> Participants);

public record InternalConversationMessageDto(
    Guid MessageId,
    Guid ConversationId,
    Guid SenderUserId,
    string SenderDisplayName,
    string Body,
    string? LegacySubject,
    DateTime SentAt,
    bool IsMine,
    int ReadCount,
    int RecipientCount,
    IReadOnlyList<CollaborationAttachmentDto> Attachments);

public record InternalConversationDetailDto(
    Guid ConversationId,
    string Title,
    bool IsGroup,
    IReadOnlyList<InternalConversationParticipantDto> Participants,
    IReadOnlyList<InternalConversationMessageDto> Messages,
    bool HasOlderMessages);

/// <summary>
/// Title and Body are positional, while the recipient and attachment lists are init-only properties
/// that default to empty lists, so an omitted collection is empty rather than null.
/// </summary>
public record CreateInternalConversationDto(
    string Title,
    string Body)
{
    public List<Guid> UserIds { get; init; } = new();
    public List<Guid> RoleIds { get; init; } = new();
    public List<Guid> DepartmentIds { get; init; } = new();
    public List<Guid> DocumentIds { get; init; } = new();
    public List<CollaborationUploadDto> Uploads { get; init; } = new();
}
