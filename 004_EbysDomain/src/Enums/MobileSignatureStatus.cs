/*
 * Mobile signature request states 0 to 9, including OutcomeUnknown, Expired and Consumed.
 */
namespace Ebys.Domain.Enums;

public enum MobileSignatureStatus
{
    Queued = 0,
    Processing = 1,
    WaitingForPhoneApproval = 2,
    Succeeded = 3,
    Rejected = 4,
    Failed = 5,
    OutcomeUnknown = 6,
    Expired = 7,
    Consumed = 8,
    Cancelled = 9
}
