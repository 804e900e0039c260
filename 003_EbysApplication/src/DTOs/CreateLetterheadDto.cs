/*
 * Carries the caller's input for creating a letterhead: its template, up to two logo paths with
 * position and size, header and footer text, and default and active flags.
 */
namespace Ebys.Application.DTOs;

/// <summary>
/// As a positional record, its values are set once through the constructor and compare by value;
/// Name is declared non-nullable, while each nullable text field may be left null.
/// </summary>
public record CreateLetterheadDto(
    string Name,
    Ebys.Domain.Enums.LetterheadTemplateType TemplateType,
    string? LogoPath,
    string? SecondaryLogoPath,
    Ebys.Domain.Enums.LogoPosition LogoPosition,
    int LogoWidth,
    int LogoHeight,
    bool ShowHeaderText,
    bool UseFullWidthHeaderBand,
    string? Line1,
    string? Line2,
    string? Line3,
    string? InstitutionCode,
    string? FooterAddress,
    string? FooterPhone,
    string? FooterEmail,
    string? FooterKep,
    string? FooterWeb,
    bool IsDefault,
    bool IsActive);
