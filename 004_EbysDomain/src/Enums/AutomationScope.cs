/*
 * Automation scopes; User is an alias of Personal with value 2.
 */
namespace Ebys.Domain.Enums;

public enum AutomationScope
{
    Institution = 1,
    Personal = 2,
    User = Personal
}
