/*
 * Route types 1 to 3; Gereği and ForAction both equal Geregi.
 */
namespace Ebys.Domain.Enums;

public enum DocumentRouteType
{
    Geregi = 1,
    Bilgi = 2,
    Kontrol = 3,
    Gereği = Geregi,
    ForAction = Geregi
}
