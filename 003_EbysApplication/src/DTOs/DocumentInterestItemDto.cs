using System;
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs
{
    /// <summary>
    /// A reference points at either a related document or an attachment; attachment name and source
    /// type are null when no attachment is set.
    /// </summary>
    public record DocumentInterestItemDto(
        Guid Id,
        Guid? RelatedDocumentId,
        Guid? InterestAttachmentId,
        string? AttachmentFileName,
        InterestSourceType? AttachmentSourceType,
        string? Text,
        int Order
    );
}
