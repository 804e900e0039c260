/*
 * Immutable record shapes for a document template's layout: text styles, paragraphs built from
 * styled inline segments, table columns and cell borders, all with init-only properties and record
 * value equality.
 */
namespace Ebys.Application.DTOs;

/// <summary>
/// All ten style properties are nullable, so a style can leave any attribute unset, and two styles
/// are equal only when every property matches.
/// </summary>
public sealed record TemplateTextStyleDto
{
    public string? FontFamily { get; init; }
    public decimal? FontSizePt { get; init; }
    public bool? Bold { get; init; }
    public bool? Italic { get; init; }
    public bool? Underline { get; init; }
    public string? Color { get; init; }
    public string? Alignment { get; init; }
    public decimal? SpaceBeforePt { get; init; }
    public decimal? SpaceAfterPt { get; init; }
    public decimal? LineSpacing { get; init; }
}

public sealed record TemplateInlineSegmentDto
{
    /// <summary>
    /// Defaults to "text" when Kind is not given; it is a free string and nothing here restricts
    /// its values.
    /// </summary>
    public string Kind { get; init; } = "text";
    public string? Text { get; init; }
    public string? FieldKey { get; init; }
    public string? EmptyText { get; init; }
    public TemplateTextStyleDto? Style { get; init; }
}

public sealed record TemplateRichParagraphDto
{
    public string? Text { get; init; }
    public TemplateTextStyleDto? Style { get; init; }
    /// <summary>
    /// Starts as an empty list so callers can iterate without a null check; a with-copy of the
    /// record shares this same list instance.
    /// </summary>
    public List<TemplateInlineSegmentDto> Segments { get; init; } = [];
}

public sealed record TemplateLayoutColumnDto
{
    public string? Id { get; init; }
    public decimal WidthPercent { get; init; }              // percent of the total column width
    public string? Header { get; init; }
    public string? FieldKey { get; init; }
}

public sealed record TemplateCellBordersDto
{
    public string Top { get; init; } = "none";
    public string Right { get; init; } = "none";
    public string Bottom { get; init; } = "none";
    public string Left { get; init; } = "none";
    public string Color { get; init; } = "808080";          // hex, no '#'
    /// <summary>
    /// Defaults to half a point, and nothing here checks its range.
    /// </summary>
    public decimal SizePt { get; init; } = 0.5m;
}
