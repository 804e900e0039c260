/*
 * Comparison operators for automation conditions; InList equals In (4).
 */
namespace Ebys.Domain.Enums;

public enum AutomationOperator
{
    Equals = 1,
    Contains = 2,
    StartsWith = 3,
    In = 4,
    InList = In
}
