/*
 * Document lifecycle states 1 to 9, then many aliases; seven names equal InApproval (2), so a
 * stored 2 cannot tell them apart and Enum.ToString may return any of them.
 */
namespace Ebys.Domain.Enums;

public enum DocumentStatus
{
    Draft = 1,
    InApproval = 2,
    Approved = 3,
    Distributed = 4,
    Archived = 5,
    Rejected = 6,
    Cancelled = 7,
    Withdrawn = 8,
    /// <summary>
    /// Waiting for its scheduled dispatch into the flow.
    /// </summary>
    PendingDispatch = 9,
    Taslak = Draft,
    Onayda = InApproval,
    PendingApproval = InApproval,
    Pending = InApproval,
    InProgress = InApproval,
    UnderReview = InApproval,
    Routed = InApproval,
    DisIslemde = InApproval,
    Signed = Approved,
    Completed = Approved,
    Returned = Rejected,
    Iptal = Cancelled,
    Retracted = Withdrawn
}
