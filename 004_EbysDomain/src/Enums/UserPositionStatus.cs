/*
 * User position states from Draft (1) to Suspended (12), then aliases; AwaitingSignature has two,
 * InSignatureFlow and PendingSignature, Approved is stored as ApprovedAwaitingStart (6), and
 * Expired equals Ended (10).
 */
namespace Ebys.Domain.Enums;

public enum UserPositionStatus
{
    Draft = 1,
    PendingApproval = 2,
    DocumentCreated = 3,
    ParaphInProgress = 4,
    AwaitingSignature = 5,
    ApprovedAwaitingStart = 6,
    Active = 7,
    Returned = 8,
    Cancelled = 9,
    Ended = 10,
    Rejected = 11,
    /// <summary>
    /// Primary position of an inactive user.
    /// </summary>
    Suspended = 12,
    Submitted = PendingApproval,
    WaitingApprovalNumber = DocumentCreated,
    InProposalFlow = ParaphInProgress,
    InSignatureFlow = AwaitingSignature,
    PendingSignature = AwaitingSignature,
    Approved = ApprovedAwaitingStart,
    ReturnedForCorrection = Returned,
    Expired = Ended
}
