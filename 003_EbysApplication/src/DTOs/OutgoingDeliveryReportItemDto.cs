/*
 * Holds one row of an outgoing delivery report, pairing the delivery's channel, status and target
 * with a document's number and subject; PreparedAt and ResultMessage are nullable.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record OutgoingDeliveryReportItemDto(
    Guid DeliveryId,
    Guid DocumentId,
    string DocumentNumber,
    string Subject,
    OutgoingDeliveryChannel Channel,
    OutgoingDeliveryStatus Status,
    string TargetAddress,
    string RecipientName,
    string PreparedByFullName,
    DateTime CreatedDate,
    DateTime? PreparedAt,
    string? ResultMessage);
