/*
 * Declares internal messaging for one user at a time. The older calls cover message lists: inbox,
 * sent, a short unread summary, create, and mark one recipient row read. The conversation calls
 * cover list, open, start, send and mark read. Every write takes the acting user's id and an audit
 * name string alongside its DTO.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IMessagingService
{
    Task<IReadOnlyList<InternalMessageInboxItemDto>> GetInboxAsync(Guid userId);
    Task<IReadOnlyList<InternalMessageSentItemDto>> GetSentAsync(Guid senderUserId);
    Task<IReadOnlyList<InternalMessageInboxItemDto>> GetUnreadSummaryAsync(Guid userId, int take = 5);
    Task<InternalMessageSentItemDto> CreateAsync(CreateInternalMessageDto dto, Guid senderUserId, string createdBy);
    Task MarkReadAsync(Guid recipientId, Guid userId, string updatedBy);
    Task<IReadOnlyList<InternalConversationListItemDto>> GetConversationsAsync(Guid userId, int take = 30);
    /// <summary>
    /// The optional before timestamp and the take count narrow which messages come back for the
    /// conversation. The defaults are null and 50.
    /// </summary>
    Task<InternalConversationDetailDto> GetConversationAsync(Guid conversationId, Guid userId, DateTime? before = null, int take = 50);
    Task<InternalMessageHeaderSummaryDto> GetHeaderSummaryAsync(Guid userId, int take = 5);
    /// <summary>
    /// Returns only the new conversation's id. CreateConversationAsync below returns a delivery DTO
    /// instead.
    /// </summary>
    Task<Guid> StartConversationAsync(StartInternalConversationDto dto, Guid senderUserId, string createdBy);

    // Mobil/Flutter icin bildirim metadata'li konusma olusturma ve mesaj gonderme.
    Task<InternalMessageDeliveryDto> CreateConversationAsync(CreateInternalConversationDto dto, Guid senderUserId, string createdBy);
    Task<InternalMessageDeliveryDto> SendMessageAsync(SendInternalConversationMessageDto dto, Guid senderUserId, string createdBy);
    Task MarkConversationReadAsync(Guid conversationId, Guid userId, string updatedBy);
}
