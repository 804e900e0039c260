/*
 * Checks an editable form template and returns every problem it finds as an error-level issue list
 * instead of throwing. Validate reports duplicate keys first, then checks each field's key, label,
 * choice options, data source (through the catalog) and embedded JSON, then walks the visual
 * layout and finally checks discovered placeholders. For the layout walk, the layout parser turns
 * the JSON into a document whose blocks, tables, segments, styles and conditions are each checked
 * against the known field keys. All helpers append to one shared issue list, so the returned order
 * follows the order of these steps.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Ebys.Application.Services;

public sealed class TemplateValidationService : ITemplateValidationService
{
    /// <summary>
    /// Keys may hold letters and digits of any script, underscore, dot and hyphen, with at least
    /// one character; "müşteri.adı" matches, while "ad soyad" fails on the space. Keys are trimmed
    /// before this test, so outer spaces alone never fail it.
    /// </summary>
    private static readonly Regex FieldKeyPattern = new("^[\\p{L}\\p{N}_.-]+$", RegexOptions.Compiled);
    /// <summary>
    /// A field of these types needs at least one option whose value and label are both non-blank.
    /// </summary>
    private static readonly HashSet<FormFieldType> ChoiceFieldTypes = [
        FormFieldType.Select, FormFieldType.RadioGroup, FormFieldType.MultiSelect];

    /// <summary>
    /// Consulted only to confirm the data source path of auto-valued fields.
    /// </summary>
    private readonly ITemplateDataSourceCatalog _catalog;
    /// <summary>
    /// Turns layout JSON into a typed document; only used for the VisualLayout source mode.
    /// </summary>
    private readonly ITemplateLayoutParser _layoutParser;

    public TemplateValidationService(
        ITemplateDataSourceCatalog catalog,
        ITemplateLayoutParser layoutParser)
    {
        _catalog = catalog;
        _layoutParser = layoutParser;
    }

    /// <summary>
    /// Collects every issue instead of stopping at the first, so one field can yield several
    /// issues.
    /// </summary>
    public IReadOnlyList<TemplateValidationIssueDto> Validate(
        IEnumerable<EditableFormTemplateFieldDto> fields,
        string? layoutJson,
        FormTemplateSourceMode sourceMode,
        IEnumerable<string>? discoveredPlaceholders = null)
    {
        // A null field sequence is treated as empty, so only placeholder checks can then report
        // anything.
        List<EditableFormTemplateFieldDto> source = fields?.ToList() ?? [];
        List<TemplateValidationIssueDto> issues = [];

        // Keys are trimmed and compared ignoring case, so "Ad" and " ad " form one group and give
        // one issue under the first spelling, "Ad". Blank keys are left to the per-field check.
        foreach (string duplicate in source
            .Where(x => !string.IsNullOrWhiteSpace(x.Key))
            .GroupBy(x => x.Key.Trim(), StringComparer.OrdinalIgnoreCase)
            .Where(x => x.Count() > 1)
            .Select(x => x.Key))
        {
            issues.Add(Error("duplicate-field", $"Alan anahtarı birden fazla kez kullanılıyor: {duplicate}", duplicate));
        }

        foreach (EditableFormTemplateFieldDto field in source)
        {
            // A null key becomes empty; the empty-key issue then carries no field key.
            string key = field.Key?.Trim() ?? string.Empty;
            if (string.IsNullOrWhiteSpace(key))
                issues.Add(Error("empty-field-key", "Alan anahtarı boş olamaz."));
            else if (!FieldKeyPattern.IsMatch(key))
                issues.Add(Error("invalid-field-key", $"Alan anahtarı geçersiz: {key}", key));

            if (string.IsNullOrWhiteSpace(field.Label))
                issues.Add(Error("empty-label", "Alan etiketi boş olamaz.", key));

            // Null options count as none; an option with a value but a blank label does not
            // satisfy the rule.
            if (ChoiceFieldTypes.Contains(field.FieldType)
                && !(field.Options ?? []).Any(option => !string.IsNullOrWhiteSpace(option.Value)
                    && !string.IsNullOrWhiteSpace(option.Label)))
            {
                issues.Add(Error("missing-choice-options", "Seçim, radio ve çoklu seçim alanlarında en az bir kullanılabilir seçenek bulunmalıdır.", key));
            }

            // Only the two automatic modes need a data source; any other value mode skips both
            // checks.
            if (field.ValueMode is FormFieldValueMode.AutoWithOptionalOverride or FormFieldValueMode.AutoReadOnly)
            {
                if (string.IsNullOrWhiteSpace(field.DataSourcePath))
                    issues.Add(Error("missing-data-source", "Alan için veri kaynağı seçilmelidir.", key));
                else if (!_catalog.Contains(field.DataSourcePath))
                    issues.Add(Error("unknown-data-source", $"Veri kaynağı bulunamadı: {field.DataSourcePath}", key));
            }

            // Blank JSON is accepted; the first three only need to parse, while the alias list
            // must have an array at its root.
            ValidateJson(field.ValidationJson, "invalid-validation", "Alan doğrulama tanımı geçersiz.", key, issues);
            ValidateJson(field.FormattingJson, "invalid-format", "Alan biçim tanımı geçersiz.", key, issues);
            ValidateJson(field.VisibilityConditionJson, "invalid-condition", "Alan görünürlük koşulu geçersiz.", key, issues);
            ValidateJson(field.LegacyAliasesJson, "invalid-aliases", "Legacy alias listesi geçersiz.", key, issues, JsonValueKind.Array);
        }

        // In any other source mode, layoutJson is not examined at all.
        if (sourceMode == FormTemplateSourceMode.VisualLayout)
            ValidateLayout(layoutJson, source, issues);
        // Like the duplicate check, this set is built from trimmed keys, so a key with
        // surrounding spaces still matches its placeholder.
        var knownKeys = source.Where(x => !string.IsNullOrWhiteSpace(x.Key)).Select(x => x.Key.Trim()).ToHashSet(StringComparer.OrdinalIgnoreCase);
        // A null placeholder sequence skips this step; each placeholder is compared as given, not
        // trimmed, and passes if it matches a key or any field's legacy alias. The issue carries
        // no field key.
        foreach (string placeholder in discoveredPlaceholders ?? [])
        {
            if (!knownKeys.Contains(placeholder) && !source.Any(x => ReadAliases(x.LegacyAliasesJson).Contains(placeholder, StringComparer.OrdinalIgnoreCase)))
                issues.Add(Error("undefined-placeholder", $"Tanımsız değişken: {placeholder}"));
        }

        return issues;
    }

    /// <summary>
    /// Blank or unparsable layout and a missing block list end the layout checks early; an
    /// unsupported schema version is reported but checking continues.
    /// </summary>
    private void ValidateLayout(
        string? layoutJson,
        IReadOnlyCollection<EditableFormTemplateFieldDto> fields,
        List<TemplateValidationIssueDto> issues)
    {
        if (string.IsNullOrWhiteSpace(layoutJson))
        {
            issues.Add(Error("empty-layout", "Belge tasarımı boş olamaz."));
            return;
        }

        // The parser's error text is not put into the issue.
        if (!_layoutParser.TryParse(layoutJson, out TemplateLayoutDocumentDto? layout, out string? error))
        {
            issues.Add(Error("invalid-layout", "Belge tasarım JSON'u geçersiz."));
            return;
        }

        // The null-forgiving use relies on a successful TryParse giving a document. Versions 1 and
        // 2 pass; version 3 is flagged, but its blocks are still checked.
        if (layout!.SchemaVersion is < 1 or > 2)
            issues.Add(Error("unsupported-schema-version", $"Desteklenmeyen tasarım sürümü: {layout.SchemaVersion}."));

        if (layout.Blocks is null)
        {
            issues.Add(Error("missing-blocks", "Belge blok listesi bulunamadı."));
            return;
        }

        // Page settings exist to be checked only from version 2 on, which includes the already
        // flagged higher versions.
        if (layout.SchemaVersion >= 2)
            ValidatePage(layout.Page, issues);

        // Unlike the sets in Validate, keys here are not trimmed, so a field keyed " ad" does not
        // match a block reference "ad".
        HashSet<string> knownKeys = fields
            .Select(x => x.Key)
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .ToHashSet(StringComparer.OrdinalIgnoreCase);
        HashSet<string> supportedTypes = new(StringComparer.OrdinalIgnoreCase)
        {
            "heading", "paragraph", "field", "labelField", "table", "repeatingTable", "pageBreak",
            "signature", "qrCode", "image", "attachmentList", "richText", "layoutTable", "divider", "spacer", "signatureGroup"
        };
        // Ids are compared ignoring case, so "a" then "A" counts as a repeat; blank and repeated
        // ids share one code and each repeat is reported.
        HashSet<string> blockIds = new(StringComparer.OrdinalIgnoreCase);
        foreach (TemplateLayoutBlockDto block in layout.Blocks)
        {
            if (string.IsNullOrWhiteSpace(block.Id) || !blockIds.Add(block.Id))
                issues.Add(Error("invalid-block-id", "Blok kimlikleri dolu ve benzersiz olmalıdır.") with { BlockId = block.Id });

            if (string.IsNullOrWhiteSpace(block.Type) || !supportedTypes.Contains(block.Type))
                issues.Add(Error("unknown-block", $"Desteklenmeyen blok türü: {block.Type}") with { BlockId = block.Id });

            // The plain field key is checked for every block type; the collection key only for
            // repeating tables.
            ValidateKnownField(block.FieldKey, knownKeys, block.Id, issues);
            if (string.Equals(block.Type, "repeatingTable", StringComparison.OrdinalIgnoreCase))
                ValidateKnownField(block.CollectionFieldKey, knownKeys, block.Id, issues);
            ValidateSegments(block.Segments, knownKeys, block.Id, issues);
            ValidateStyle(block.Style, block.Id, issues);

            // Column and signature-item references are checked whatever the block type.
            foreach (TemplateLayoutColumnDto column in block.Columns)
                ValidateKnownField(column.FieldKey, knownKeys, block.Id, issues);
            foreach (TemplateSignatureItemDto item in block.Items)
            {
                ValidateKnownField(item.NameFieldKey, knownKeys, block.Id, issues);
                ValidateKnownField(item.DateFieldKey, knownKeys, block.Id, issues);
            }

            if (string.Equals(block.Type, "layoutTable", StringComparison.OrdinalIgnoreCase))
                ValidateLayoutTable(block, knownKeys, issues);
            // An absent or JSON-null condition is skipped; any other non-object value is rejected,
            // and objects are walked recursively.
            if (block.Condition is { ValueKind: not JsonValueKind.Null })
            {
                if (block.Condition.Value.ValueKind != JsonValueKind.Object)
                    issues.Add(Error("invalid-condition", "Blok görünürlük koşulu geçersiz.") with { BlockId = block.Id });
                else ValidateConditionFields(block.Condition.Value, knownKeys, block.Id, issues);
            }
        }
    }

    /// <summary>
    /// Size is compared ignoring case, but orientation must be exactly lowercase. Margins are
    /// inclusive 10–40 mm, so 9.5 fails, and several bad margins still give a single issue.
    /// </summary>
    private static void ValidatePage(TemplatePageSettingsDto page, List<TemplateValidationIssueDto> issues)
    {
        if (!page.Size.Equals("A4", StringComparison.OrdinalIgnoreCase))
            issues.Add(Error("invalid-page-size", "Yalnız A4 sayfa boyutu destekleniyor."));
        if (page.Orientation is not "portrait" and not "landscape")
            issues.Add(Error("invalid-page-orientation", "Sayfa yönü portrait veya landscape olmalıdır."));
        if (new[] { page.MarginTopMm, page.MarginRightMm, page.MarginBottomMm, page.MarginLeftMm }
            .Any(x => x < 10m || x > 40m))
            issues.Add(Error("invalid-page-margin", "Sayfa kenar boşlukları 10-40 mm arasında olmalıdır."));
    }

    /// <summary>
    /// With 0 or more than 12 columns the rows are not examined, since the occupancy array is sized
    /// by the column count.
    /// </summary>
    private static void ValidateLayoutTable(
        TemplateLayoutBlockDto block,
        IReadOnlySet<string> knownKeys,
        List<TemplateValidationIssueDto> issues)
    {
        if (block.Columns.Count is 0 or > 12)
        {
            issues.Add(Error("invalid-table-columns", "Yerleşim tablosu 1-12 sütun içermelidir.") with { BlockId = block.Id });
            return;
        }

        decimal totalWidth = block.Columns.Sum(x => x.WidthPercent);
        // Rounding slack of 0.1 is allowed: 33.3 + 33.3 + 33.3 = 99.9 passes, while 33 + 33 + 33 =
        // 99 fails.
        if (block.Columns.Any(x => x.WidthPercent <= 0) || Math.Abs(totalWidth - 100m) > 0.1m)
            issues.Add(Error("invalid-table-widths", "Tablo sütun genişliklerinin toplamı 100 olmalıdır.") with { BlockId = block.Id });

        // Each entry holds the first row index at which that column is free again after earlier
        // row spans.
        int[] occupiedUntilRow = new int[block.Columns.Count];
        for (int rowIndex = 0; rowIndex < block.Rows.Count; rowIndex++)
        {
            int columnIndex = 0;
            foreach (TemplateLayoutCellDto cell in block.Rows[rowIndex].Cells)
            {
                while (columnIndex < occupiedUntilRow.Length && occupiedUntilRow[columnIndex] > rowIndex) columnIndex++;
                // A bad span is reported and the cell skipped without moving columnIndex, which
                // usually also leaves the row incomplete.
                if (cell.ColumnSpan < 1 || cell.RowSpan < 1 || columnIndex + cell.ColumnSpan > block.Columns.Count)
                {
                    issues.Add(Error("invalid-cell-span", "Tablo hücre birleşimi tablo sınırlarını aşıyor.") with { BlockId = block.Id });
                    continue;
                }
                // With 3 columns, row 0 cell A (colspan 1, rowspan 2) sets occupied[0]=2 and cell
                // B (colspan 2) sets occupied[1]=occupied[2]=1; in row 1, column 0 is skipped, so
                // a colspan-2 cell fills columns 1–2 and the row is complete.
                for (int spanIndex = columnIndex; spanIndex < columnIndex + cell.ColumnSpan; spanIndex++)
                {
                    // The skip above only passes leading covered columns, so a wide cell can still
                    // run into a covered one: with occupied [0,2,0] at row 1, a colspan-2 cell at
                    // column 0 overlaps column 1. The entry is still overwritten afterwards.
                    if (occupiedUntilRow[spanIndex] > rowIndex)
                        issues.Add(Error("overlapping-cell", "Tabloda çakışan birleşik hücreler bulunuyor.") with { BlockId = block.Id });
                    occupiedUntilRow[spanIndex] = rowIndex + cell.RowSpan;
                }
                foreach (TemplateRichParagraphDto paragraph in cell.Paragraphs)
                {
                    ValidateStyle(paragraph.Style, block.Id, issues);
                    ValidateSegments(paragraph.Segments, knownKeys, block.Id, issues);
                }
                columnIndex += cell.ColumnSpan;
            }
            while (columnIndex < occupiedUntilRow.Length && occupiedUntilRow[columnIndex] > rowIndex) columnIndex++;
            // Trailing columns covered by earlier row spans count toward this total; rows appear
            // 1-based in the message.
            if (columnIndex != block.Columns.Count)
                issues.Add(Error("incomplete-table-row", $"Tablonun {rowIndex + 1}. satırı tüm sütunları kapsamıyor.") with { BlockId = block.Id });
        }
    }

    /// <summary>
    /// Allowed kinds are field, text and lineBreak, ignoring case; only field segments need a known
    /// key, and every segment's style is checked.
    /// </summary>
    private static void ValidateSegments(
        IEnumerable<TemplateInlineSegmentDto> segments,
        IReadOnlySet<string> knownKeys,
        string blockId,
        List<TemplateValidationIssueDto> issues)
    {
        foreach (TemplateInlineSegmentDto segment in segments)
        {
            if (segment.Kind.Equals("field", StringComparison.OrdinalIgnoreCase))
                ValidateKnownField(segment.FieldKey, knownKeys, blockId, issues);
            else if (!segment.Kind.Equals("text", StringComparison.OrdinalIgnoreCase)
                && !segment.Kind.Equals("lineBreak", StringComparison.OrdinalIgnoreCase))
                issues.Add(Error("invalid-segment-kind", $"Desteklenmeyen metin parçası: {segment.Kind}") with { BlockId = blockId });
            ValidateStyle(segment.Style, blockId, issues);
        }
    }

    /// <summary>
    /// A missing style passes. The bounds are inclusive: font 8–32 pt, spacing before and after
    /// 0–144 pt, line spacing 0.8–3, all reported together as one issue.
    /// </summary>
    private static void ValidateStyle(TemplateTextStyleDto? style, string blockId, List<TemplateValidationIssueDto> issues)
    {
        if (style is null) return;
        if ((style.FontSizePt is < 8m or > 32m)
            || (style.SpaceBeforePt is < 0m or > 144m)
            || (style.SpaceAfterPt is < 0m or > 144m)
            || (style.LineSpacing is < 0.8m or > 3m))
        {
            issues.Add(Error("invalid-style-range", "Yazı boyutu veya paragraf aralığı izin verilen sınırların dışında.") with { BlockId = blockId });
        }
        // Font names and alignments must match exactly, case included.
        if (style.FontFamily is not null and not ("Calibri" or "Arial" or "Times New Roman"))
            issues.Add(Error("invalid-font", $"Desteklenmeyen yazı tipi: {style.FontFamily}") with { BlockId = blockId });
        if (style.Alignment is not null and not ("left" or "center" or "right" or "justify"))
            issues.Add(Error("invalid-alignment", "Geçersiz metin hizalaması.") with { BlockId = blockId });
        // Six hex digits without "#": "1F4E79" passes, "#1F4E79" fails.
        if (style.Color is not null && !Regex.IsMatch(style.Color, "^[0-9A-Fa-f]{6}$"))
            issues.Add(Error("invalid-color", "Metin rengi altı haneli HEX olmalıdır.") with { BlockId = blockId });
    }

    /// <summary>
    /// Checks the "field" property at this level, then recurses into object entries of any "rules"
    /// array at any depth; non-object rules are ignored.
    /// </summary>
    private static void ValidateConditionFields(
        JsonElement condition, IReadOnlySet<string> knownKeys,
        string blockId, List<TemplateValidationIssueDto> issues)
    {
        ValidateFieldReference(condition, "field", knownKeys, blockId, issues);
        if (condition.TryGetProperty("rules", out JsonElement rules) && rules.ValueKind == JsonValueKind.Array)
            foreach (JsonElement rule in rules.EnumerateArray())
                if (rule.ValueKind == JsonValueKind.Object) ValidateConditionFields(rule, knownKeys, blockId, issues);
    }
    /// <summary>
    /// Blank references are not reported here; only a non-blank key missing from the set is.
    /// </summary>
    private static void ValidateKnownField(string? key, IReadOnlySet<string> knownKeys, string blockId, List<TemplateValidationIssueDto> issues)
    {
        if (!string.IsNullOrWhiteSpace(key) && !knownKeys.Contains(key))
            issues.Add(Error("unknown-field-reference", $"Blokta tanımsız alan kullanılıyor: {key}", key) with { BlockId = blockId });
    }
    private static void ValidateFieldReference(JsonElement element, string propertyName, IReadOnlySet<string> knownKeys, string blockId, List<TemplateValidationIssueDto> issues)
    {
        // A missing or non-string "field" reads as null and is therefore ignored.
        string? key = ReadString(element, propertyName);
        if (!string.IsNullOrWhiteSpace(key) && !knownKeys.Contains(key))
            issues.Add(Error("unknown-field-reference", $"Blokta tanımsız alan kullanılıyor: {key}", key) with { BlockId = blockId });
    }

    private static string? ReadString(JsonElement element, string propertyName)
    {
        if (!element.TryGetProperty(propertyName, out JsonElement value) || value.ValueKind != JsonValueKind.String)
            return null;
        return value.GetString();
    }

    /// <summary>
    /// A parse failure and a wrong root kind give the same issue; for the alias list "{}" fails and
    /// "[]" passes.
    /// </summary>
    private static void ValidateJson(
        string? json,
        string code,
        string message,
        string? fieldKey,
        List<TemplateValidationIssueDto> issues,
        JsonValueKind? expectedKind = null)
    {
        if (string.IsNullOrWhiteSpace(json)) return;
        try
        {
            using JsonDocument document = JsonDocument.Parse(json);
            if (expectedKind is not null && document.RootElement.ValueKind != expectedKind.Value)
                issues.Add(Error(code, message, fieldKey));
        }
        catch (JsonException)
        {
            issues.Add(Error(code, message, fieldKey));
        }
    }

    /// <summary>
    /// Malformed JSON, a non-array root or non-string elements all yield no aliases, leaving
    /// placeholder matching to the keys alone; a literal null gives an empty list too.
    /// </summary>
    private static IReadOnlyList<string> ReadAliases(string? json)
    {
        if (string.IsNullOrWhiteSpace(json)) return [];
        try
        {
            return JsonSerializer.Deserialize<List<string>>(json) ?? [];
        }
        catch (JsonException)
        {
            return [];
        }
    }

    /// <summary>
    /// Every issue gets severity "Error"; block-level callers add BlockId through a with-expression
    /// on the result.
    /// </summary>
    private static TemplateValidationIssueDto Error(string code, string message, string? fieldKey = null) => new(
        "Error", code, message) { FieldKey = fieldKey };
}
