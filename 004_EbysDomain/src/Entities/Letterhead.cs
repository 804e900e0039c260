using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Antet: the header and footer printed on documents; InstitutionCode feeds official numbers.
/// </summary>
public class Letterhead : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public LetterheadTemplateType TemplateType { get; set; } = LetterheadTemplateType.Classic;
    public string? LogoPath { get; set; }
    public string? SecondaryLogoPath { get; set; }
    public LogoPosition LogoPosition { get; set; } = LogoPosition.Left;
    /// <summary>
    /// Logo size in pixels; the services keep it between 48 and 220.
    /// </summary>
    public int LogoWidth { get; set; } = 112;
    public int LogoHeight { get; set; } = 96;
    public bool ShowHeaderText { get; set; } = true;
    public bool UseFullWidthHeaderBand { get; set; }
    public string Line1 { get; set; } = string.Empty;
    public string Line2 { get; set; } = string.Empty;
    public string Line3 { get; set; } = string.Empty;
    public string InstitutionCode { get; set; } = string.Empty;
    public string? FooterAddress { get; set; }
    public string? FooterPhone { get; set; }
    public string? FooterEmail { get; set; }
    public string? FooterKep { get; set; }
    public string? FooterWeb { get; set; }
    public bool IsDefault { get; set; }
    public bool IsActive { get; set; } = true;
}
