/*
 * Session channels: Web (1) or Mobile (2).
 */
namespace Ebys.Domain.Enums;

public enum SessionChannel
{
    Web = 1,
    Mobile = 2
}
