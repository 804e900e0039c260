/*
 * Init-only records that describe a template layout: one block record carries a Type string plus
 * the fields any block kind may use, and rows nest cells that nest rich paragraphs. Every list and
 * the Borders object start non-null, so a block that sets none of them still has empty collections
 * and a default object.
 */
using System.Text.Json;

namespace Ebys.Application.DTOs;

public sealed record TemplateLayoutCellDto
{
    public string Id { get; init; } = string.Empty;

    /// <summary>
    /// ColumnSpan and RowSpan both default to 1, so a cell with neither set fills a single slot.
    /// </summary>
    public int ColumnSpan { get; init; } = 1;

    public int RowSpan { get; init; } = 1;

    public string VerticalAlignment { get; init; } = "center";

    public decimal PaddingPt { get; init; } = 3;

    public string? BackgroundColor { get; init; }

    public TemplateCellBordersDto Borders { get; init; } = new();

    public List<TemplateRichParagraphDto> Paragraphs { get; init; } = [];
}

public sealed record TemplateLayoutRowDto
{
    public string Id { get; init; } = string.Empty;

    public decimal? MinimumHeightPt { get; init; }

    public List<TemplateLayoutCellDto> Cells { get; init; } = [];
}

public sealed record TemplateSignatureItemDto
{
    public string Id { get; init; } = string.Empty;

    public string Label { get; init; } = "İmza";

    public string? NameFieldKey { get; init; }

    public string? DateFieldKey { get; init; }

    public bool ShowSignatureLine { get; init; } = true;

    public string Alignment { get; init; } = "center";
}

public sealed record TemplateLayoutBlockDto
{
    public string Id { get; init; } = string.Empty;

    /// <summary>
    /// A block whose Type is never set reads as paragraph.
    /// </summary>
    public string Type { get; init; } = "paragraph";

    public string? Text { get; init; }

    public int Level { get; init; } = 1;

    public string? Label { get; init; }

    public string? FieldKey { get; init; }

    public string? CollectionFieldKey { get; init; }

    public decimal? HeightPt { get; init; }

    public TemplateTextStyleDto? Style { get; init; }

    /// <summary>
    /// Condition is held as an unparsed JsonElement and stays null when the block has none.
    /// </summary>
    public JsonElement? Condition { get; init; }

    public List<TemplateInlineSegmentDto> Segments { get; init; } = [];

    public List<TemplateLayoutColumnDto> Columns { get; init; } = [];

    public List<TemplateLayoutRowDto> Rows { get; init; } = [];

    public List<TemplateSignatureItemDto> Items { get; init; } = [];
}
