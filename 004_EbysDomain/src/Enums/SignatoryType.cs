/*
 * Signatory types Signatory (1) and Paraphing (2); five aliases map to the first and three to the
 * second.
 */
namespace Ebys.Domain.Enums;

public enum SignatoryType
{
    Signatory = 1,
    Paraphing = 2,
    Signer = Signatory,
    Sign = Signatory,
    Signature = Signatory,
    Imza = Signatory,
    Approval = Signatory,
    Parafer = Paraphing,
    Reviewer = Paraphing,
    Proposal = Paraphing
}
