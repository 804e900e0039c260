/*
 * Logo placement: Left, Center or Right, numbered 1 to 3.
 */
namespace Ebys.Domain.Enums;

public enum LogoPosition
{
    Left = 1,
    Center = 2,
    Right = 3
}
