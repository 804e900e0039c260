namespace Ebys.Domain.Enums;

/// <summary>
/// Pairs of names share one value, so a stored number turns back into only one name.
/// </summary>
public enum NotificationEventType
{
    SentForApproval = 1,
    PendingApproval = 2,      // Approval turn has arrived
    /// <summary>
    /// Same value as PendingApproval, so the two cannot be told apart once stored.
    /// </summary>
    ApprovalTurnReady = 2,    // Explicit alias for approval turn
    Approved = 3,
    Rejected = 4,
    Cancelled = 5,
    Withdrawn = 6,
    Forwarded = 7,
    /// <summary>
    /// Same value as Forwarded, so converting 7 to text can give either name.
    /// </summary>
    IncomingForwarded = 7,   // Alias semantik for incoming workflow
    Distributed = 8,
    OutgoingPrepared = 9
}
