/*
 * Mobile signature operators numbered 0 to 2, so Turkcell is the default.
 */
namespace Ebys.Domain.Enums;

public enum MobileSignatureOperator
{
    Turkcell = 0,
    TurkTelekom = 1,
    Vodafone = 2
}
