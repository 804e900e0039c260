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
    )
    {
        /// <summary>
        /// Short form for callers that give the attachment name afterwards through
        /// InterestAttachmentName and leave the source type null.
        /// </summary>
        public DocumentInterestItemDto(Guid id, Guid? relatedDocumentId, Guid? interestAttachmentId, string? text, int order)
            : this(id, relatedDocumentId, interestAttachmentId, null, null, text, order)
        {
        }

        /// <summary>
        /// Second name of AttachmentFileName.
        /// </summary>
        public string? InterestAttachmentName
        {
            get => AttachmentFileName;
            init => AttachmentFileName = value;
        }
    }
}
