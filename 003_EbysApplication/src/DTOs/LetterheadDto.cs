/*
 * Carries one letterhead's layout, logo, header-line and footer-contact settings as an immutable
 * value, with its enum types taken from the domain layer.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// As a positional record it compares equal field by field; nullable strings may be absent, and
/// logo sizes are not range-checked here.
/// </summary>
public record LetterheadDto(
    Guid Id,
    string Name,
    LetterheadTemplateType TemplateType,
    string? LogoPath,
    string? SecondaryLogoPath,
    LogoPosition LogoPosition,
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
