namespace Ebys.Domain.Enums;

/// <summary>
/// Starts at one, and each member has an explicit number, so appending keeps stored values stable.
/// </summary>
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
    Ended = 10
}
