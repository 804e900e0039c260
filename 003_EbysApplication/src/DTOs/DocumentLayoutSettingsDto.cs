namespace Ebys.Application.DTOs;

/// <summary>
/// Default page layout for documents that set none of their own.
/// </summary>
public record DocumentLayoutSettingsDto
{
    public string FontFamily { get; set; } = "Times New Roman";
    public decimal FontSizePt { get; set; } = 12;
    public decimal MarginTopMm { get; set; } = 20;
    public decimal MarginRightMm { get; set; } = 20;
    public decimal MarginBottomMm { get; set; } = 20;
    public decimal MarginLeftMm { get; set; } = 20;
    public string? PageHeader { get; set; }
    public string? PageFooter { get; set; }
}
