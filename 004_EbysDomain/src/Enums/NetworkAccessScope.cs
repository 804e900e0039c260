/*
 * Network access scopes 1 to 3; Both is an alias of All.
 */
namespace Ebys.Domain.Enums;

public enum NetworkAccessScope
{
    All = 1,
    Web = 2,
    Mobile = 3,
    Both = All
}
