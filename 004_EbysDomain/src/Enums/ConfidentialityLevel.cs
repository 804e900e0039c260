/*
 * Confidentiality levels 1 to 4, rising from Normal to TopSecret.
 */
namespace Ebys.Domain.Enums;

public enum ConfidentialityLevel
{
    Normal = 1,
    Confidential = 2,
    Restricted = 3,
    TopSecret = 4
}
