/*
 * Defines four distinct values. The other names are aliases of them: ActiveSignatory and
 * SignatoryReview both equal Sign (1), and ReturnedForRevision equals Resume (4).
 */
namespace Ebys.Application.DTOs;

public enum InboxActionType
{
    Sign = 1,
    Paraph = 2,
    IncomingRoute = 3,
    Resume = 4,
    SignatoryReview = Sign,
    ApprovalReview = Paraph,
    ActiveSignatory = Sign,
    ActiveParaph = Paraph,
    ReturnedForRevision = Resume
}
