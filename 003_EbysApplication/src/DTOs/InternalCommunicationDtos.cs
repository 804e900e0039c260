using System;
using System.Collections.Generic;

namespace Ebys.Application.DTOs;

public record InternalMessageInboxItemDto(
    Guid RecipientId,
    Guid MessageId,
    string Subject,
    string Body,
    string SenderDisplayName,
    DateTime SentAt,
    string RecipientSourceLabel,
    DateTime? ReadAt)
{
    /// <summary>
    /// Unread is signalled only by a null ReadAt; any timestamp, even a default one, counts as
    /// read.
    /// </summary>
    public bool IsRead => ReadAt.HasValue;
    /// <summary>
    /// Starts as an empty list, so a message built without attachments needs no null check.
    /// </summary>
    public IReadOnlyList<CollaborationAttachmentDto> Attachments { get; init; } = [];
}

public record InternalMessageSentItemDto(
    Guid MessageId,
    string Subject,
    string Body,
    DateTime SentAt)
{
    /// <summary>
    /// These counts are plain init values, not derived from Recipients, so whoever builds the
    /// record must fill them.
    /// </summary>
    public int RecipientCount { get; init; }
    public int ReadCount { get; init; }
    public IReadOnlyList<InternalMessageRecipientDto> Recipients { get; init; } = [];
    public IReadOnlyList<CollaborationAttachmentDto> Attachments { get; init; } = [];
}

public record CreateInternalMessageDto(
    string Subject,
    string Body)
{
    /// <summary>
    /// All four target lists default to empty rather than null.
    /// </summary>
    public List<Guid> UserIds { get; init; } = [];
    public List<Guid> RoleIds { get; init; } = [];
    public List<Guid> DepartmentIds { get; init; } = [];
    public List<Guid> DocumentIds { get; init; } = [];
    public List<CollaborationUploadDto> Uploads { get; init; } = [];
}

public record InternalConversationParticipantDto(
    Guid UserId,
    string DisplayName);
