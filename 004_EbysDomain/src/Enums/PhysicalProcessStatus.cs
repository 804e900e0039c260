/*
 * Physical process states 1 to 5 with seven aliases; None and NotStarted equal NotApplicable, and
 * Scanned equals AwaitingWetSignature (4).
 */
namespace Ebys.Domain.Enums;

public enum PhysicalProcessStatus
{
    NotApplicable = 1,
    DraftPrepared = 2,
    Printed = 3,
    AwaitingWetSignature = 4,
    WetSignedCompleted = 5,
    None = NotApplicable,
    NotStarted = NotApplicable,
    ResourceCreated = DraftPrepared,
    ReadyForPrint = DraftPrepared,
    Scanned = AwaitingWetSignature,
    WetSigned = WetSignedCompleted,
    SignedAndArchived = WetSignedCompleted
}
