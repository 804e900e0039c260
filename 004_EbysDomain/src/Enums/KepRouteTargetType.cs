/*
 * Kep route targets: User (1) or Department (2).
 */
namespace Ebys.Domain.Enums;

public enum KepRouteTargetType
{
    User = 1,
    Department = 2
}
