/*
 * Immutable record for one outgoing delivery of a document: its channel, status, recipient, mail
 * content, attachment flags and preparation details.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record OutgoingDeliveryDto(
    Guid Id,
    Guid DocumentId,
    string? DocumentNumber,
    string Subject,
    string RecipientText,
    OutgoingDeliveryChannel Channel,
    OutgoingDeliveryStatus Status,
    string RecipientName,
    string TargetAddress,
    string MailSubject,
    string MessageBody,
    bool IncludeMainDocument,
    bool IncludeAttachments,
    DateTime? PreparedAt = null,
    string? PreparedByFullName = null,
    string? ResultMessage = null)
{
    /// <summary>
    /// These nullable KEP and external-recipient links are init-only and not constructor
    /// parameters, so callers set them with an object initializer or a with-expression.
    /// </summary>
    public Guid? ExternalRecipientId { get; init; }
    public Guid? KepMessageId { get; init; }
    public KepMessageStatus? KepMessageStatus { get; init; }
    public Guid? KepOperatorUserId { get; init; }
}
