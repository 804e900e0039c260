/*
 * Outgoing delivery states 1 to 6; NotPrepared, PendingSignature and Canceled alias Draft,
 * AwaitingSignature and Cancelled.
 */
namespace Ebys.Domain.Enums;

public enum OutgoingDeliveryStatus
{
    Draft = 1,
    Prepared = 2,
    Failed = 3,
    Cancelled = 4,
    AwaitingSignature = 5,
    Sent = 6,
    NotPrepared = Draft,
    PendingSignature = AwaitingSignature,
    Canceled = Cancelled
}
