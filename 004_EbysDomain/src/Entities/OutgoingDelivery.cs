/*
 * Tracks sending one document to one recipient address over a chosen channel, with a subject,
 * optional HTML body and note, the preparing user, an error message and an optional KEP message
 * link.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class OutgoingDelivery : BaseEntity
{
    public Guid DocumentId { get; set; }
    public OutgoingDeliveryChannel Channel { get; set; }
    /// <summary>
    /// New deliveries start as Draft unless the caller sets another status.
    /// </summary>
    public OutgoingDeliveryStatus Status { get; set; } = OutgoingDeliveryStatus.Draft;
    public string RecipientAddress { get; set; } = string.Empty;
    public string Subject { get; set; } = string.Empty;
    public string? MessageHtml { get; set; }
    public string? Note { get; set; }
    public Guid PreparedByUserId { get; set; }
    public DateTime? PreparedAt { get; set; }
    public string? ErrorMessage { get; set; }
    public Guid? KepMessageId { get; set; }

    public Document Document { get; set; } = null!;
    public User PreparedByUser { get; set; } = null!;
    public KepMessage? KepMessage { get; set; }
}
