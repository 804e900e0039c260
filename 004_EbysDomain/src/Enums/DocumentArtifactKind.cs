/*
 * Kinds of stored document artifact, numbered 1 to 6.
 */
namespace Ebys.Domain.Enums;

public enum DocumentArtifactKind
{
    Submitted = 1,
    Approved = 2,
    LegacyBackfill = 3,
    Rejected = 4,
    Cancelled = 5,
    SignedEypPackage = 6
}
