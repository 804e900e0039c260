/*
 * Kep message direction: Incoming (1) or Outgoing (2).
 */
namespace Ebys.Domain.Enums;

public enum KepMessageDirection
{
    Incoming = 1,
    Outgoing = 2
}
