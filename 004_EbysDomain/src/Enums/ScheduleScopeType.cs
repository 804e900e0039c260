/*
 * Schedule scopes: Personal (1), Department (2) or Institution (3).
 */
namespace Ebys.Domain.Enums;

public enum ScheduleScopeType
{
    Personal = 1,
    Department = 2,
    Institution = 3
}
