/*
 * Runs internal messaging over a unit of work. Messages belong to conversations, each message gets
 * one recipient row per other participant, and read state is kept on those rows through ReadAt.
 * Writes flow from CreateAsync to CreateConversationAsync, then StartConversationAsync, which
 * turns users, roles and departments into participants and reuses an existing one-to-one
 * conversation when it can. SendMessageAsync then adds the message, recipient rows and
 * attachments, saves once, and sends e-mail. Reads load rows in batches by id lists, build user,
 * role and department dictionaries, and map to DTOs in memory. Reads and writes on one
 * conversation first check that the caller is a participant.
 */
using System.Linq.Expressions;
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class MessagingService : IMessagingService
{
    /// <summary>
    /// Built once and reused by SerializeIds, so a new options object is not made for each message.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    /// <summary>
    /// One resolved recipient and how they were reached: directly as a user, through a role
    /// (SourceRoleId set) or through a department (SourceDepartmentId set). StartConversationAsync
    /// copies these fields onto participant rows.
    /// </summary>
    private sealed record ResolvedTarget(Guid UserId, CollaborationTargetType SourceType, Guid? SourceRoleId, Guid? SourceDepartmentId);

    /// <summary>
    /// Keyed by user id, so each user appears once however many sources reach them.
    /// StartConversationAsync changes this dictionary in place when it removes the sender.
    /// </summary>
    private sealed record ResolvedTargetsResult(Dictionary<Guid, ResolvedTarget> Users);

    private readonly IUnitOfWork _uow;
    private readonly IEmailNotificationSender _emailSender;
    private readonly IAuditService _audit;

    public MessagingService(IUnitOfWork uow, IEmailNotificationSender emailSender, IAuditService audit)
    {
        _uow = uow;
        _emailSender = emailSender;
        _audit = audit;
    }

    /// <summary>
    /// Puts unread rows first, because false sorts before true, and newest rows first within each
    /// group. BuildInboxItemsAsync sorts again after its join, so the final order is set there.
    /// </summary>
    public async Task<IReadOnlyList<InternalMessageInboxItemDto>> GetInboxAsync(Guid userId)
    {
        var recipients = (await _uow.InternalMessageRecipients.FindAsync(x => x.RecipientUserId == userId))
            .OrderBy(x => x.ReadAt != null)
            .ThenByDescending(x => x.CreatedDate)
            .ToList();
        return await BuildInboxItemsAsync(recipients);
    }

    /// <summary>
    /// Returns messages the user sent, newest first, each with per-recipient read state and
    /// attachments. Recipients, attachments and name lookups are loaded in a few batch queries
    /// rather than one query per message.
    /// </summary>
    public async Task<IReadOnlyList<InternalMessageSentItemDto>> GetSentAsync(Guid senderUserId)
    {
        var messages = (await _uow.InternalMessages.FindAsync(x => x.SenderUserId == senderUserId))
            .OrderByDescending(x => x.CreatedDate)
            .ToList();

        // An empty sent list returns here, so the queries below never run with empty id lists.
        if (messages.Count == 0) return Array.Empty<InternalMessageSentItemDto>();
        var messageIds = messages.Select(x => x.Id).ToList();

        var recipients = (await _uow.InternalMessageRecipients.FindAsync(x => messageIds.Contains(x.InternalMessageId))).ToList();
        var attachments = (await _uow.CollaborationAttachments.FindAsync(x => x.InternalMessageId != null && messageIds.Contains(x.InternalMessageId!.Value))).ToList();

        var userIds = recipients.Select(x => x.RecipientUserId).Distinct().ToList();
        var roleIds = recipients.Where(x => x.SourceRoleId.HasValue).Select(x => x.SourceRoleId!.Value).Distinct().ToList();
        var departmentIds = recipients.Where(x => x.SourceDepartmentId.HasValue).Select(x => x.SourceDepartmentId!.Value).Distinct().ToList();

        // Each lookup query is skipped when there are no ids. A recipient whose user row is
        // missing gets the fallback name text instead of a display name.
        var userMap = userIds.Count == 0 ? new Dictionary<Guid, User>() : (await _uow.Users.FindAsync(x => userIds.Contains(x.Id))).ToDictionary(x => x.Id);
        var roleMap = roleIds.Count == 0 ? new Dictionary<Guid, Role>() : (await _uow.Roles.FindAsync(x => roleIds.Contains(x.Id))).ToDictionary(x => x.Id);
        var departmentMap = departmentIds.Count == 0 ? new Dictionary<Guid, Department>() : (await _uow.Departments.FindAsync(x => departmentIds.Contains(x.Id))).ToDictionary(x => x.Id);

        // Counts come from scanning the whole recipient list for each message. Example: a message
        // with 3 recipient rows, one of them with ReadAt set, gives RecipientCount 3 and ReadCount
        // 1.
        return messages.Select(message => new InternalMessageSentItemDto(
            message.Id, message.Subject, message.Body, message.CreatedDate)
        {
            RecipientCount = recipients.Count(x => x.InternalMessageId == message.Id),
            ReadCount = recipients.Count(x => x.InternalMessageId == message.Id && x.ReadAt.HasValue),
            Recipients = recipients.Where(x => x.InternalMessageId == message.Id).Select(x => new InternalMessageRecipientDto(
                x.Id, x.RecipientUserId,
                userMap.TryGetValue(x.RecipientUserId, out var user) ? user.DisplayName : "Bilinmeyen kullanıcı",
                x.SourceType,
                BuildSourceLabel(x.SourceType, x.SourceRoleId, x.SourceDepartmentId, roleMap, departmentMap),
                x.ReadAt)).ToList(),
            Attachments = attachments.Where(x => x.InternalMessageId == message.Id).Select(MapAttachment).ToList(),
        }).ToList();
    }

    /// <summary>
    /// Limits take to the range 1 to 10: take 0 becomes 1, take 25 becomes 10 and 5 stays 5.
    /// Sorting and limiting run in memory after FindAsync returns.
    /// </summary>
    public async Task<IReadOnlyList<InternalMessageInboxItemDto>> GetUnreadSummaryAsync(Guid userId, int take = 5)
    {
        var recipients = (await _uow.InternalMessageRecipients.FindAsync(x => x.RecipientUserId == userId && x.ReadAt == null))
            .OrderByDescending(x => x.CreatedDate)
            .Take(Math.Clamp(take, 1, 10))
            .ToList();
        return await BuildInboxItemsAsync(recipients);
    }

    /// <summary>
    /// Turns the flat message request into a conversation create. It then reloads the sender's
    /// whole sent list and picks the new message, so the caller gets the same shape GetSentAsync
    /// returns. First throws if that message is not in the list.
    /// </summary>
    public async Task<InternalMessageSentItemDto> CreateAsync(CreateInternalMessageDto dto, Guid senderUserId, string createdBy)
    {
        var delivery = await CreateConversationAsync(new CreateInternalConversationDto(dto.Subject, dto.Body)
        {
            UserIds = dto.UserIds,
            RoleIds = dto.RoleIds,
            DepartmentIds = dto.DepartmentIds,
            DocumentIds = dto.DocumentIds,
            Uploads = dto.Uploads,
        }, senderUserId, createdBy);
        return (await GetSentAsync(senderUserId)).First(x => x.MessageId == delivery.Message.MessageId);
    }

    /// <summary>
    /// Only the user who owns the recipient row may mark it. A row that is already read returns
    /// before any save, so its first ReadAt is kept.
    /// </summary>
    public async Task MarkReadAsync(Guid recipientId, Guid userId, string updatedBy)
    {
        var recipient = await _uow.InternalMessageRecipients.GetByIdAsync(recipientId)
            ?? throw new InvalidOperationException("Mesaj kaydı bulunamadı.");
        if (recipient.RecipientUserId != userId)
            throw new InvalidOperationException("Bu mesajı güncelleme yetkiniz yok.");
        if (recipient.ReadAt.HasValue) return;

        recipient.ReadAt = DateTime.UtcNow;
        recipient.UpdatedBy = updatedBy;
        _uow.InternalMessageRecipients.Update(recipient);
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Lists the user's conversations, most recently active first, limited to 1 to 100 (default
    /// 30). The chain is: the user's participant rows, then the conversations, then all
    /// participants and users of the chosen conversations, then all their messages, then this
    /// user's unread recipient rows among those messages.
    /// </summary>
    public async Task<IReadOnlyList<InternalConversationListItemDto>> GetConversationsAsync(Guid userId, int take = 30)
    {
        var participantList = (await _uow.InternalConversationParticipants.FindAsync(x => x.UserId == userId)).ToList();
        // A user with no participant rows gets an empty list before any other query runs.
        if (participantList.Count == 0) return Array.Empty<InternalConversationListItemDto>();

        var conversationIds = participantList.Select(x => x.InternalConversationId).Distinct().ToList();
        var conversations = (await _uow.InternalConversations.FindAsync(x => conversationIds.Contains(x.Id)))
            .OrderByDescending(x => x.LastMessageAt)
            .Take(Math.Clamp(take, 1, 100))
            .ToList();
        var selectedIds = conversations.Select(x => x.Id).ToList();
        var participants = (await _uow.InternalConversationParticipants.FindAsync(x => selectedIds.Contains(x.InternalConversationId))).ToList();
        var participantUserIds = participants.Select(x => x.UserId).Distinct().ToList();
        // Participants whose user row is not found are left out of participantDtos below. This
        // also affects the title chosen for a direct conversation.
        var users = (await _uow.Users.FindAsync(x => participantUserIds.Contains(x.Id))).ToDictionary(x => x.Id);
        // Every message of the chosen conversations is loaded, because both the last-message
        // preview and the per-conversation unread count are worked out from this list.
        var messages = (await _uow.InternalMessages.FindAsync(x => x.InternalConversationId != null && selectedIds.Contains(x.InternalConversationId!.Value))).ToList();
        var messageIds = messages.Select(x => x.Id).ToList();
        var unread = (await _uow.InternalMessageRecipients.FindAsync(x => x.RecipientUserId == userId && x.ReadAt == null && messageIds.Contains(x.InternalMessageId))).ToList();

        return conversations.Select(conversation =>
        {
            var participantDtos = participants
                .Where(x => x.InternalConversationId == conversation.Id && users.ContainsKey(x.UserId))
                .Select(x => new InternalConversationParticipantDto(x.UserId, users[x.UserId].DisplayName))
                .ToList();
            // The newest message by CreatedDate supplies the preview. With no message, Truncate
            // gets null and the preview is an empty string.
            var last = messages.Where(x => x.InternalConversationId == conversation.Id).OrderByDescending(x => x.CreatedDate).FirstOrDefault();
            // The unread count keeps only unread rows whose message belongs to this conversation.
            // Example: 2 unread rows in conversation A and 1 in B give A a count of 2.
            return new InternalConversationListItemDto(conversation.Id, ResolveConversationTitle(conversation, participantDtos, userId),
                conversation.IsGroup, Truncate(last?.Body, 90), conversation.LastMessageAt,
                unread.Count(x => messages.Any(m => m.Id == x.InternalMessageId && m.InternalConversationId == conversation.Id)), participantDtos);
        }).ToList();
    }

    /// <summary>
    /// Returns one page of a conversation. When before is set, only messages created strictly
    /// before it are kept. The newest pageSize messages are taken, then put back in ascending order
    /// for display. Example: 120 matching messages and take 50 give the 50 newest, oldest first,
    /// with hasMore true. Passing the oldest returned CreatedDate as before then gives the next
    /// older page.
    /// </summary>
    public async Task<InternalConversationDetailDto> GetConversationAsync(Guid conversationId, Guid userId, DateTime? before = null, int take = 50)
    {
        // A caller who is not a participant gets UnauthorizedAccessException before any message
        // data is loaded.
        var conversation = await GetAuthorizedConversationAsync(conversationId, userId);
        var participants = (await _uow.InternalConversationParticipants.FindAsync(x => x.InternalConversationId == conversationId)).ToList();
        var userIds = participants.Select(x => x.UserId).Distinct().ToList();
        var users = (await _uow.Users.FindAsync(x => userIds.Contains(x.Id))).ToDictionary(x => x.Id);
        var participantDtos = participants
            .Where(x => users.ContainsKey(x.UserId))
            .Select(x => new InternalConversationParticipantDto(x.UserId, users[x.UserId].DisplayName))
            .ToList();

        // All matching messages are loaded and counted in memory, so the hasMore flag below is
        // exact and not a guess.
        var allMessages = (await _uow.InternalMessages.FindAsync(x => x.InternalConversationId == conversationId && (!before.HasValue || x.CreatedDate < before.Value)))
            .OrderByDescending(x => x.CreatedDate)
            .ToList();
        // take 0 becomes 1 and take 500 becomes 100.
        var pageSize = Math.Clamp(take, 1, 100);
        var page = allMessages.Take(pageSize).OrderBy(x => x.CreatedDate).ToList();
        var messageIds = page.Select(x => x.Id).ToList();
        var recipients = (await _uow.InternalMessageRecipients.FindAsync(x => messageIds.Contains(x.InternalMessageId))).ToList();
        var attachments = (await _uow.CollaborationAttachments.FindAsync(x => x.InternalMessageId != null && messageIds.Contains(x.InternalMessageId!.Value))).ToList();

        return new InternalConversationDetailDto(
            conversation.Id,
            ResolveConversationTitle(conversation, participantDtos, userId),
            conversation.IsGroup,
            participantDtos,
            page.Select(message => MapConversationMessage(message, userId, users, recipients, attachments)).ToList(),
            allMessages.Count > pageSize);
    }

    /// <summary>
    /// The unread count covers every unread recipient row of the user in all conversations. The
    /// conversation list uses the 1 to 100 limit of GetConversationsAsync, not the 1 to 10 limit of
    /// the unread summary.
    /// </summary>
    public async Task<InternalMessageHeaderSummaryDto> GetHeaderSummaryAsync(Guid userId, int take = 5)
    {
        var unreadCount = (await _uow.InternalMessageRecipients.FindAsync(x => x.RecipientUserId == userId && x.ReadAt == null)).Count();
        var conversations = await GetConversationsAsync(userId, take);
        return new InternalMessageHeaderSummaryDto(unreadCount, conversations);
    }

    /// <summary>
    /// The body is checked before StartConversationAsync runs. That method saves on its own, so a
    /// blank body checked later would leave a new conversation saved with no message.
    /// </summary>
    public async Task<InternalMessageDeliveryDto> CreateConversationAsync(CreateInternalConversationDto dto, Guid senderUserId, string createdBy)
    {
        if (string.IsNullOrWhiteSpace(dto.Body)) throw new InvalidOperationException("Mesaj içeriği zorunludur.");
        var conversationId = await StartConversationAsync(new StartInternalConversationDto(dto.Title)
        {
            UserIds = dto.UserIds,
            RoleIds = dto.RoleIds,
            DepartmentIds = dto.DepartmentIds,
        }, senderUserId, createdBy);

        return await SendMessageAsync(new SendInternalConversationMessageDto(conversationId, dto.Body)
        {
            DocumentIds = dto.DocumentIds,
            Uploads = dto.Uploads,
        }, senderUserId, createdBy);
    }

    /// <summary>
    /// Resolves the targets, removes the sender, and decides between a group and a direct
    /// conversation. It is a group when more than one other user remains, or when any role or
    /// department was chosen even if it reached just one person. Example: UserIds [B] alone is
    /// direct, but one role whose only member is B makes a group and then needs a title.
    /// </summary>
    public async Task<Guid> StartConversationAsync(StartInternalConversationDto dto, Guid senderUserId, string createdBy)
    {
        var resolution = await ResolveTargetsAsync(dto.UserIds, dto.RoleIds, dto.DepartmentIds);
        // Removing the sender means that choosing yourself, or a role or department you belong to,
        // never adds you as a target. The sender is added once below as a plain participant.
        resolution.Users.Remove(senderUserId);
        if (resolution.Users.Count == 0) throw new InvalidOperationException("En az bir farklı mesaj alıcısı seçilmelidir.");
        var isGroup = resolution.Users.Count > 1 || dto.RoleIds.Count > 0 || dto.DepartmentIds.Count > 0;
        if (isGroup && string.IsNullOrWhiteSpace(dto.Title)) throw new InvalidOperationException("Grup sohbeti başlığı zorunludur.");

        List<Domain.Entities.InternalConversation> conversations;
        // For a direct conversation, this looks for an existing non-group conversation that both
        // users share and that has exactly two participant rows. The most recently active match is
        // returned, so repeat messages to the same person stay in one thread.
        if (!isGroup)
        {
            var otherUserId = resolution.Users.Keys.Single();
            // The second query is limited to the sender's conversation ids, which gives the
            // conversations both users belong to.
            var senderConversationIds = (await _uow.InternalConversationParticipants.FindAsync(x => x.UserId == senderUserId)).Select(x => x.InternalConversationId).ToList();
            var otherConversationIds = (await _uow.InternalConversationParticipants.FindAsync(x => x.UserId == otherUserId && senderConversationIds.Contains(x.InternalConversationId))).Select(x => x.InternalConversationId).ToList();
            conversations = (await _uow.InternalConversations.FindAsync(x => !x.IsGroup && otherConversationIds.Contains(x.Id))).OrderByDescending(x => x.LastMessageAt).ToList();
            foreach (var candidate in conversations)
            {
                // One count query runs per candidate, newest first, and the first candidate with
                // exactly two participant rows wins.
                var count = (await _uow.InternalConversationParticipants.FindAsync(x => x.InternalConversationId == candidate.Id)).Count();
                if (count == 2) return candidate.Id;
            }
        }

        // LastMessageAt is set to now, so the new conversation sorts to the top even before its
        // first message. Group titles are trimmed. Direct conversations store no title, and their
        // title is taken from the other participant when read.
        var conversation = new Domain.Entities.InternalConversation
        {
            Title = isGroup ? dto.Title!.Trim() : null,
            IsGroup = isGroup,
            LastMessageAt = DateTime.UtcNow,
            CreatedBy = createdBy,
        };
        await _uow.InternalConversations.AddAsync(conversation);
        // The sender's participant row sets no source fields. Target rows below record how each
        // user was reached, and SendMessageAsync later copies this onto recipient rows.
        await _uow.InternalConversationParticipants.AddAsync(new InternalConversationParticipant
        {
            InternalConversation = conversation,
            UserId = senderUserId,
            CreatedBy = createdBy,
        });
        foreach (var target in resolution.Users.Values)
        {
            await _uow.InternalConversationParticipants.AddAsync(new InternalConversationParticipant
            {
                InternalConversation = conversation,
                UserId = target.UserId,
                SourceType = target.SourceType,
                SourceRoleId = target.SourceRoleId,
                SourceDepartmentId = target.SourceDepartmentId,
                CreatedBy = createdBy,
            });
        }
        // One save stores the conversation and all participant rows. Participants point to the
        // conversation through the navigation property, and conversation.Id is read only after
        // this save.
        await _uow.SaveChangesAsync();
        return conversation.Id;
    }

    /// <summary>
    /// Needs a non-blank body and a sender who is a participant. Recipients are every other
    /// participant at the moment of sending.
    /// </summary>
    public async Task<InternalMessageDeliveryDto> SendMessageAsync(SendInternalConversationMessageDto dto, Guid senderUserId, string createdBy)
    {
        if (string.IsNullOrWhiteSpace(dto.Body)) throw new InvalidOperationException("Mesaj içeriği zorunludur.");
        var conversation = await GetAuthorizedConversationAsync(dto.ConversationId, senderUserId);
        var participants = (await _uow.InternalConversationParticipants.FindAsync(x => x.InternalConversationId == conversation.Id)).ToList();
        // Duplicate participant rows for one user are merged, and the sender is left out, so the
        // sender never gets a recipient row or an e-mail.
        var recipientIds = participants.Select(x => x.UserId).Distinct().Where(x => x != senderUserId).ToList();

        // Subject copies the conversation title, or an empty string for direct conversations.
        // TargetUserIdsJson keeps the recipient ids as a JSON array.
        var message = new InternalMessage
        {
            InternalConversationId = conversation.Id,
            Subject = conversation.Title ?? string.Empty,
            Body = dto.Body.Trim(),
            SenderUserId = senderUserId,
            TargetUserIdsJson = SerializeIds(recipientIds),
            CreatedBy = createdBy,
        };
        await _uow.InternalMessages.AddAsync(message);
        foreach (var recipientId in recipientIds)
        {
            // The first participant row for the user provides the source fields, so the inbox can
            // show how the message reached them.
            var target = participants.First(x => x.UserId == recipientId);
            await _uow.InternalMessageRecipients.AddAsync(new InternalMessageRecipient
            {
                InternalMessage = message,
                RecipientUserId = recipientId,
                SourceType = target.SourceType,
                SourceRoleId = target.SourceRoleId,
                SourceDepartmentId = target.SourceDepartmentId,
                CreatedBy = createdBy,
            });
        }
        // An exception here, from a missing or foreign document or a bad upload, stops the method
        // before the save below runs.
        await AddAttachmentsAsync(message, dto.DocumentIds, dto.Uploads, senderUserId, createdBy);

        // Keeps conversation ordering in GetConversationsAsync in step with the newest message.
        conversation.LastMessageAt = message.CreatedDate;
        conversation.UpdatedDate = DateTime.UtcNow;
        conversation.UpdatedBy = createdBy;
        _uow.InternalConversations.Update(conversation);
        await _uow.SaveChangesAsync();

        // After the save, users, attachments and recipient rows are reloaded, so the returned
        // message has the same shape as messages in GetConversationAsync.
        var users = (await _uow.Users.FindAsync(x => participants.Select(p => p.UserId).Contains(x.Id))).ToDictionary(x => x.Id);
        var attachments = (await _uow.CollaborationAttachments.FindAsync(x => x.InternalMessageId == message.Id)).ToList();
        var recipientRows = (await _uow.InternalMessageRecipients.FindAsync(x => x.InternalMessageId == message.Id)).ToList();
        var participantDtos = participants
            .Where(x => users.ContainsKey(x.UserId))
            .Select(x => new InternalConversationParticipantDto(x.UserId, users[x.UserId].DisplayName))
            .ToList();
        // E-mail is sent only after the save. Send failures are caught inside NotifyUsersAsync and
        // do not stop the method from returning the delivery.
        await NotifyUsersAsync(recipientIds, message, senderUserId);
        return new InternalMessageDeliveryDto(
            MapConversationMessage(message, senderUserId, users, recipientRows, attachments),
            recipientIds,
            ResolveConversationTitle(conversation, participantDtos, senderUserId));
    }

    /// <summary>
    /// Gives all of the user's unread rows in the conversation one shared timestamp. It returns
    /// without saving when nothing is unread.
    /// </summary>
    public async Task MarkConversationReadAsync(Guid conversationId, Guid userId, string updatedBy)
    {
        await GetAuthorizedConversationAsync(conversationId, userId);
        var messageIds = (await _uow.InternalMessages.FindAsync(x => x.InternalConversationId == conversationId)).Select(x => x.Id).ToList();
        var recipients = (await _uow.InternalMessageRecipients.FindAsync(x => x.RecipientUserId == userId && x.ReadAt == null && messageIds.Contains(x.InternalMessageId))).ToList();
        if (recipients.Count == 0) return;
        var readAt = DateTime.UtcNow;
        foreach (var recipient in recipients)
        {
            recipient.ReadAt = readAt;
            recipient.UpdatedDate = readAt;
            recipient.UpdatedBy = updatedBy;
            _uow.InternalMessageRecipients.Update(recipient);
        }
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// The participant check runs first. A non-participant gets UnauthorizedAccessException even
    /// for a conversation id that does not exist. A participant row whose conversation is missing
    /// gives InvalidOperationException.
    /// </summary>
    private async Task<InternalConversation> GetAuthorizedConversationAsync(Guid conversationId, Guid userId)
    {
        var participant = await _uow.InternalConversationParticipants.FirstOrDefaultAsync(x => x.InternalConversationId == conversationId && x.UserId == userId);
        if (participant == null) throw new UnauthorizedAccessException("Bu sohbeti görüntüleme yetkiniz yok.");
        return await _uow.InternalConversations.GetByIdAsync(conversationId)
            ?? throw new InvalidOperationException("Sohbet bulunamadı.");
    }

    /// <summary>
    /// Maps a message using maps and lists the caller has already loaded. Read and total counts
    /// come from this message's recipient rows. The IsMine flag is true when the sender is the
    /// current user. The message must belong to a conversation, because
    /// InternalConversationId!.Value is read.
    /// </summary>
    private static InternalConversationMessageDto MapConversationMessage(
        InternalMessage message,
        Guid currentUserId,
        IReadOnlyDictionary<Guid, User> users,
        IReadOnlyList<InternalMessageRecipient> recipients,
        IReadOnlyList<CollaborationAttachment> attachments)
    {
        var recipientRows = recipients.Where(x => x.InternalMessageId == message.Id).ToList();
        return new InternalConversationMessageDto(
            message.Id,
            message.InternalConversationId!.Value,
            message.SenderUserId,
            users.TryGetValue(message.SenderUserId, out var sender) ? sender.DisplayName : "Bilinmeyen kullanıcı",
            message.Body,
            message.InternalConversationId == message.Id && !string.IsNullOrWhiteSpace(message.Subject) ? message.Subject : null,
            message.CreatedDate,
            message.SenderUserId == currentUserId,
            recipientRows.Count(x => x.ReadAt.HasValue),
            recipientRows.Count,
            attachments.Where(x => x.InternalMessageId == message.Id).Select(MapAttachment).ToList());
    }

    /// <summary>
    /// A direct conversation is named after the first participant who is not the current user, with
    /// generic text if there is none. A group uses its stored title, or generic text if the title
    /// is null.
    /// </summary>
    private static string ResolveConversationTitle(InternalConversation conversation, IReadOnlyList<InternalConversationParticipantDto> participants, Guid currentUserId)
    {
        if (!conversation.IsGroup)
            return participants.FirstOrDefault(x => x.UserId != currentUserId)?.DisplayName ?? "Sohbet";
        return conversation.Title ?? "Grup sohbeti";
    }

    /// <summary>
    /// Line breaks become spaces and the text is trimmed. Null becomes an empty string. Example: a
    /// 100-character body with length 90 returns the first 90 characters plus "…", 91 in all.
    /// </summary>
    private static string Truncate(string? value, int length)
    {
        var text = (value ?? string.Empty).ReplaceLineEndings(" ").Trim();
        return text.Length <= length ? text : text[..length] + "…";
    }

    /// <summary>
    /// Loads the messages, attachments, senders, roles and departments for the given recipient rows
    /// in batches, then joins them in memory. A row whose message is not found drops out of the
    /// inner join. The result is sorted unread first, then by message CreatedDate descending,
    /// whatever order the caller passed.
    /// </summary>
    private async Task<IReadOnlyList<InternalMessageInboxItemDto>> BuildInboxItemsAsync(IReadOnlyList<InternalMessageRecipient> recipients)
    {
        if (recipients.Count == 0) return Array.Empty<InternalMessageInboxItemDto>();

        var messageIds = recipients.Select(x => x.InternalMessageId).Distinct().ToList();
        var senderIds = new List<Guid>();
        var roleIds = recipients.Where(x => x.SourceRoleId.HasValue).Select(x => x.SourceRoleId!.Value).Distinct().ToList();
        var departmentIds = recipients.Where(x => x.SourceDepartmentId.HasValue).Select(x => x.SourceDepartmentId!.Value).Distinct().ToList();

        var messages = (await _uow.InternalMessages.FindAsync(x => messageIds.Contains(x.Id))).ToList();
        var attachments = (await _uow.CollaborationAttachments.FindAsync(x => x.InternalMessageId != null && messageIds.Contains(x.InternalMessageId!.Value))).ToList();
        // senderIds may hold duplicates. That does not change the Contains query below, which is
        // skipped when there are no messages.
        senderIds.AddRange(messages.Select(x => x.SenderUserId));

        var senderMap = senderIds.Count == 0
            ? new Dictionary<Guid, User>()
            : (await _uow.Users.FindAsync(x => senderIds.Contains(x.Id))).ToDictionary(x => x.Id);
        var roleMap = roleIds.Count == 0
            ? new Dictionary<Guid, Role>()
            : (await _uow.Roles.FindAsync(x => roleIds.Contains(x.Id))).ToDictionary(x => x.Id);
        var departmentMap = departmentIds.Count == 0
            ? new Dictionary<Guid, Department>()
            : (await _uow.Departments.FindAsync(x => departmentIds.Contains(x.Id))).ToDictionary(x => x.Id);

        return (from recipient in recipients
                join message in messages on recipient.InternalMessageId equals message.Id
                orderby recipient.ReadAt != null, message.CreatedDate descending
                select new InternalMessageInboxItemDto(
                    recipient.Id,
                    message.Id,
                    message.Subject,
                    message.Body,
                    senderMap.TryGetValue(message.SenderUserId, out var sender) ? sender.DisplayName : "Bilinmeyen kullanıcı",
                    message.CreatedDate,
                    BuildSourceLabel(recipient.SourceType, recipient.SourceRoleId, recipient.SourceDepartmentId, roleMap, departmentMap),
                    recipient.ReadAt)
                {
                    Attachments = attachments.Where(x => x.InternalMessageId == message.Id).Select(MapAttachment).ToList(),
                }).ToList();
    }

    /// <summary>
    /// Source precedence is direct user first, then role, then department, because ContainsKey
    /// keeps the first entry. Example: B listed directly and also a member of the chosen role R is
    /// stored as User. C in role R and department D is stored as Role with SourceRoleId R. With two
    /// chosen roles, whichever UserRoles row comes first wins.
    /// </summary>
    private async Task<ResolvedTargetsResult> ResolveTargetsAsync(
        IEnumerable<Guid> userIds,
        IEnumerable<Guid> roleIds,
        IEnumerable<Guid> departmentIds)
    {
        var resolved = new Dictionary<Guid, ResolvedTarget>();

        foreach (var userId in userIds.Distinct())
            resolved[userId] = new ResolvedTarget(userId, CollaborationTargetType.User, null, null);

        var distinctRoleIds = roleIds.Distinct().ToList();
        if (distinctRoleIds.Count > 0)
        {
            var userRoles = await _uow.UserRoles.FindAsync(x => distinctRoleIds.Contains(x.RoleId));
            foreach (var userRole in userRoles)
            {
                if (!resolved.ContainsKey(userRole.UserId))
                    resolved[userRole.UserId] = new ResolvedTarget(userRole.UserId, CollaborationTargetType.Role, userRole.RoleId, null);
            }
        }

        var distinctDepartmentIds = departmentIds.Distinct().ToList();
        if (distinctDepartmentIds.Count > 0)
        {
            // Users with a null DepartmentId are never matched by a department target.
            var users = await _uow.Users.FindAsync(x => x.DepartmentId != null && distinctDepartmentIds.Contains(x.DepartmentId!.Value));
            foreach (var user in users)
            {
                if (!resolved.ContainsKey(user.Id))
                    resolved[user.Id] = new ResolvedTarget(user.Id, CollaborationTargetType.Department, null, user.DepartmentId);
            }
        }

        return new ResolvedTargetsResult(resolved);
    }

    /// <summary>
    /// The guarded Role and Department arms must stay above the unguarded ones. Those show a role
    /// or department name only when the id is set and found in the map. Otherwise the generic role
    /// or department text is used, and any other enum value gets the generic target text.
    /// </summary>
    private static string BuildSourceLabel(
        CollaborationTargetType sourceType,
        Guid? sourceRoleId,
        Guid? sourceDepartmentId,
        IReadOnlyDictionary<Guid, Role> roleMap,
        IReadOnlyDictionary<Guid, Department> departmentMap)
        => sourceType switch
        {
            CollaborationTargetType.User => "Doğrudan gönderim",
            CollaborationTargetType.Role when sourceRoleId.HasValue && roleMap.TryGetValue(sourceRoleId.Value, out var role) => $"Rol: {role.Name}",
            CollaborationTargetType.Department when sourceDepartmentId.HasValue && departmentMap.TryGetValue(sourceDepartmentId.Value, out var department) => $"Birim: {department.Name}",
            CollaborationTargetType.Role => "Rol hedefi",
            CollaborationTargetType.Department => "Birim hedefi",
            _ => "Hedef",
        };

    /// <summary>
    /// Duplicates are removed before serializing. Example: the same id given twice becomes a
    /// one-element JSON array of GUID strings.
    /// </summary>
    private static string SerializeIds(IEnumerable<Guid> ids)
        => JsonSerializer.Serialize(ids.Distinct().ToList(), JsonOptions);

    /// <summary>
    /// Document links are handled first. A missing document throws InvalidOperationException and a
    /// document owned by someone else throws UnauthorizedAccessException. Linked documents store no
    /// content, use DocumentNumber as the file name and a fixed content type, and MapAttachment
    /// marks them through DocumentId. Uploads are checked and stored with their bytes.
    /// </summary>
    private async Task AddAttachmentsAsync(
        InternalMessage message,
        IEnumerable<Guid> documentIds,
        IEnumerable<CollaborationUploadDto> uploads,
        Guid userId,
        string createdBy)
    {
        foreach (var documentId in documentIds.Distinct())
        {
            var document = await _uow.Documents.GetByIdAsync(documentId)
                ?? throw new InvalidOperationException("Bağlanacak belge bulunamadı.");
            if (document.OwnerUserId != userId)
                throw new UnauthorizedAccessException("Yalnız erişiminiz doğrulanan kendi belgelerinizi mesaja bağlayabilirsiniz.");

            await _uow.CollaborationAttachments.AddAsync(new CollaborationAttachment
            {
                InternalMessage = message,
                DocumentId = documentId,
                FileName = document.DocumentNumber,
                ContentType = "application/x-ebys-document",
                CreatedBy = createdBy,
            });
        }

        foreach (var upload in uploads)
        {
            ValidateUpload(upload);
            // Uploads are not deduplicated. Path.GetFileName removes directory parts, so
            // "a/b/report.pdf" is stored as "report.pdf".
            await _uow.CollaborationAttachments.AddAsync(new CollaborationAttachment
            {
                InternalMessage = message,
                FileName = Path.GetFileName(upload.FileName),
                ContentType = upload.ContentType,
                FileSizeBytes = upload.Content.LongLength,
                Content = upload.Content,
                CreatedBy = createdBy,
            });
        }
    }

    /// <summary>
    /// Users with a blank Email are skipped. Each send failure is written to audit with only the
    /// exception type name. Audit failures are swallowed as well, so one bad address never stops
    /// the loop or fails the send. The message body is HTML-encoded, and for direct conversations
    /// the subject text ends after the prefix because Subject is empty.
    /// </summary>
    private async Task NotifyUsersAsync(IEnumerable<Guid> userIds, InternalMessage message, Guid actorId)
    {
        var recipients = await _uow.Users.FindAsync(x => userIds.Contains(x.Id));
        foreach (var recipient in recipients.Where(x => !string.IsNullOrWhiteSpace(x.Email)))
        {
            try
            {
                await _emailSender.SendAsync(new SendEmailMessageDto(
                    recipient.Email!,
                    $"Yeni mesaj: {message.Subject}",
                    $"<p>{System.Net.WebUtility.HtmlEncode(message.Body)}</p>"));
            }
            catch (Exception exception)
            {
                try { await _audit.LogAsync("MessageEmailFailed", "InternalMessage", message.Id, "Failure", actorId, metadata: "Mesaj e-postası gönderilemedi.", failureReason: exception.GetType().Name); }
                catch { /* Bildirim hatası işlemi geri almaz. */ }
            }
        }
    }

    /// <summary>
    /// The limit is 20 * 1024 * 1024 = 20,971,520 bytes: exactly that size passes and one byte more
    /// throws. The extension check ignores case, so "SCAN.PDF" passes, and a name with no extension
    /// gives an empty string, which is rejected.
    /// </summary>
    private static void ValidateUpload(CollaborationUploadDto upload)
    {
        if (upload.Content.LongLength > 20 * 1024 * 1024)
            throw new InvalidOperationException("Ek dosya en fazla 20 MB olabilir.");
        var extension = Path.GetExtension(upload.FileName);
        var allowed = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".txt", ".png", ".jpg", ".jpeg", ".tif", ".tiff",
        };
        if (!allowed.Contains(extension)) throw new InvalidOperationException("Ek dosya uzantısına izin verilmiyor.");
    }

    /// <summary>
    /// The last flag is true only for linked documents, meaning the attachment has a DocumentId and
    /// no uploaded content.
    /// </summary>
    private static CollaborationAttachmentDto MapAttachment(CollaborationAttachment x)
        => new(x.Id, x.DocumentId, x.FileName, x.ContentType, x.FileSizeBytes, x.DocumentId != null);
}
