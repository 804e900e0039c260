/*
 * Error kinds from Validation (0) to Conflict (4); Validation is the default.
 */
namespace Ebys.Domain.Exceptions;

public enum UserErrorKind
{
    Validation = 0,
    BusinessRule = 1,
    NotFound = 2,
    Forbidden = 3,
    Conflict = 4
}
