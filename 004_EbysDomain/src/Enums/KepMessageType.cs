/*
 * Kep message types 1 to 5, with Unknown as its own value.
 */
namespace Ebys.Domain.Enums;

public enum KepMessageType
{
    Standard = 1,
    EYazisma = 2,
    ETebligat = 3,
    Evidence = 4,
    Unknown = 5
}
