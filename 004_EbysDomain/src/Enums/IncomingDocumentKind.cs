/*
 * Incoming document kinds 1 to 6, with Other set apart at 99.
 */
namespace Ebys.Domain.Enums;

public enum IncomingDocumentKind
{
    OfficialLetter = 1,
    EnforcementLetter = 2,
    Invoice = 3,
    Contract = 4,
    Petition = 5,
    Notice = 6,
    Other = 99
}
