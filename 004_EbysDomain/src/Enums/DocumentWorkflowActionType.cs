/*
 * Workflow action types 1 to 13; Start and Submit equal SentForApproval (2), and Forward, Route
 * and Routed all equal Forwarded (5), so these names cannot be told apart once stored.
 */
namespace Ebys.Domain.Enums;

public enum DocumentWorkflowActionType
{
    Created = 1,
    SentForApproval = 2,
    Approved = 3,
    Rejected = 4,
    Forwarded = 5,
    Cancelled = 6,
    Returned = 7,
    Withdrawn = 8,
    PhysicalPrinted = 9,
    AwaitingWetSignature = 10,
    WetSignatureCompleted = 11,
    Filed = 12,
    /// <summary>
    /// A note left on the document; it decides nothing.
    /// </summary>
    Comment = 13,
    Start = SentForApproval,
    Submit = SentForApproval,
    ApproveStep = Approved,
    Reject = Rejected,
    Forward = Forwarded,
    Route = Forwarded,
    Routed = Forwarded,
    Withdraw = Withdrawn,
    WetSignatureRequested = AwaitingWetSignature
}
