/*
 * Records carrying the input for saving one outgoing delivery and the data for a document's
 * delivery page.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record SaveOutgoingDeliveryDto(
    Guid? Id,
    Guid DocumentId,
    OutgoingDeliveryChannel Channel,
    string RecipientName,
    string TargetAddress,
    string MailSubject,
    string MessageBody,
    bool IncludeMainDocument,
    bool IncludeAttachments)
{
    /// <summary>
    /// This is not a positional parameter, so it can only be set by an object initializer, and it
    /// stays null when omitted.
    /// </summary>
    public Guid? ExternalRecipientId { get; init; }
}

public record OutgoingDeliveryPageDto(
    Guid DocumentId,
    string DocumentNumber,
    string Subject,
    string RecipientText,
    string? DefaultEmail,
    string? DefaultKep,
    List<OutgoingDeliveryDto> Deliveries)
{
    /// <summary>
    /// Starts as an empty list, so it is non-null unless a caller sets it to null.
    /// </summary>
    public List<DocumentAttachmentDto> Attachments { get; init; } = new();
    public List<DocumentInterestItemDto> InterestItems { get; init; } = new();
}
