/*
 * Archive document states from Draft (0) to Destroyed (6), plus four aliases that reuse values,
 * e.g. Published is stored as 1, the same as Active.
 */
namespace Ebys.Domain.Enums;

public enum ArchiveDocumentStatus
{
    Draft = 0,
    Active = 1,
    Archived = 2,
    RetentionExpired = 3,
    DispositionCandidate = 4,
    PendingDestructionApproval = 5,
    Destroyed = 6,
    Published = Active,
    RetentionDueForReview = RetentionExpired,
    ArchiveCandidate = DispositionCandidate,
    DestructionPending = PendingDestructionApproval
}
