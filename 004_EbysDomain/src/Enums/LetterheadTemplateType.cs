/*
 * Four letterhead layouts numbered 1 to 4.
 */
namespace Ebys.Domain.Enums;

public enum LetterheadTemplateType
{
    Classic = 1,
    DualLogo = 2,
    LogoOnly = 3,
    FullWidthLogoBand = 4
}
