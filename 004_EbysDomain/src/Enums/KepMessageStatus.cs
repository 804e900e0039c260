/*
 * Kep message states 1 to 17; Signed, Accepted, Received and Error alias AwaitingSignature,
 * AcceptedByPtt, AcceptedByRecipientProvider and Exception, so Signed stores as 2.
 */
namespace Ebys.Domain.Enums;

public enum KepMessageStatus
{
    Discovered = 1,
    AwaitingSignature = 2,
    Sending = 3,
    Sent = 4,
    AcceptedByPtt = 5,
    AcceptedByRecipientProvider = 6,
    Delivered = 7,
    Read = 8,
    Processing = 9,
    Processed = 10,
    WaitingForUser = 11,
    RetryScheduled = 12,
    Exception = 13,
    Failed = 14,
    Pending = 15,
    Canceled = 16,
    ProviderClosed = 17,
    Signed = AwaitingSignature,
    Accepted = AcceptedByPtt,
    Received = AcceptedByRecipientProvider,
    Error = Exception
}
