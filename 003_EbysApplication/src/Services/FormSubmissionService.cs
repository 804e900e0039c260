/*
 * Turns a submitted form into HTML and, on request, into a saved draft document. RenderCoreAsync
 * does the work: it loads the active template and its latest published version, picks the fields,
 * and normalises the submitted values. It then fills values from data sources and defaults,
 * rejects a visible required field left blank, formats every value and renders HTML from the
 * designer layout or as a plain field list. RenderAsync returns only that result, while
 * CreateDocumentAsync passes the HTML to DocumentService.SaveDraftAsync and then stores a
 * FormSubmission row linking template, version, new document and the unformatted values.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

/// <summary>
/// Fills a form template with submitted values and saves the result as a draft document through
/// DocumentService. The published version's designer layout gives the content; a template without
/// one (a Word file is not converted here) gets the starters' simple layout: one "label: value"
/// line per field.
/// </summary>
public sealed class FormSubmissionService : IFormSubmissionService
{
    /// <summary>
    /// Header type given to every draft this service creates; the template and request cannot
    /// change it.
    /// </summary>
    private const string DefaultHeaderType = "Standart";

    private readonly IUnitOfWork _uow;
    private readonly IDocumentService _documentService;
    private readonly ITemplateLayoutParser _layoutParser;
    private readonly ITemplateValueFormatter _valueFormatter;
    private readonly ITemplateConditionEvaluator _conditionEvaluator;
    private readonly ITemplatePlaceholderParser _placeholderParser;
    private readonly ITemplateDataSourceResolver _dataSourceResolver;

    public FormSubmissionService(
        IUnitOfWork uow,
        IDocumentService documentService,
        ITemplateLayoutParser layoutParser,
        ITemplateValueFormatter valueFormatter,
        ITemplateConditionEvaluator conditionEvaluator,
        ITemplatePlaceholderParser placeholderParser,
        ITemplateDataSourceResolver dataSourceResolver)
    {
        _uow = uow;
        _documentService = documentService;
        _layoutParser = layoutParser;
        _valueFormatter = valueFormatter;
        _conditionEvaluator = conditionEvaluator;
        _placeholderParser = placeholderParser;
        _dataSourceResolver = dataSourceResolver;
    }

    /// <summary>
    /// Renders without saving anything, using the same checks as CreateDocumentAsync, so a preview
    /// fails on the same missing required field as a real submission would.
    /// </summary>
    public async Task<FormRenderResultDto> RenderAsync(
        FormSubmissionRequestDto request,
        Guid requestingUserId,
        CancellationToken cancellationToken = default)
        => (await RenderCoreAsync(request, requestingUserId, cancellationToken)).Result;

    public async Task<DocumentDto> CreateDocumentAsync(
        FormSubmissionRequestDto request,
        Guid ownerUserId,
        string createdBy,
        CancellationToken cancellationToken = default)
    {
        // Rendering runs first so that an inactive template or a missing required value throws
        // before any document is saved.
        var rendered = await RenderCoreAsync(request, ownerUserId, cancellationToken);
        var template = rendered.Template;

        // The letterhead comes from the request when it has one and otherwise from the template
        // default, while the SDP code always comes from the template.
        var document = await _documentService.SaveDraftAsync(
            new CreateDocumentDto(
                request.DocumentType,
                request.ConfidentialityLevel,
                DefaultHeaderType,
                request.Title,
                request.Subject,
                request.Relevance,
                rendered.Result.HtmlContent,
                request.Signatories ?? [])
            {
                PreparationMode = request.PreparationMode,
                PhysicalPreparationJustification = request.PhysicalPreparationJustification,
                RecipientText = request.RecipientText,
                LetterheadId = request.LetterheadId ?? template.DefaultLetterheadId,
                SdpCodeId = template.DefaultSdpCodeId
            },
            ownerUserId,
            createdBy);

        var now = DateTime.UtcNow;
        // The submission row is written after the draft because it needs the new document's id.
        // FieldValuesJson holds the raw values, including data-source and default fills, while
        // RenderedContent holds the same HTML given to the draft.
        await _uow.FormSubmissions.AddAsync(new FormSubmission
        {
            FormTemplateId = template.Id,
            FormTemplateVersionId = rendered.Version?.Id,
            DocumentId = document.Id,
            SubmittedByUserId = ownerUserId,
            FieldValuesJson = JsonSerializer.Serialize(rendered.RawValues),
            RenderedContent = rendered.Result.HtmlContent,
            Status = FormSubmissionStatus.DocumentCreated,
            SubmittedAtUtc = now,
            CreatedBy = createdBy
        });
        await _uow.SaveChangesAsync(cancellationToken);
        return document;
    }

    private async Task<RenderedForm> RenderCoreAsync(
        FormSubmissionRequestDto request,
        Guid requestingUserId,
        CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        var template = await _uow.FormTemplates.GetByIdAsync(request.FormTemplateId);
        if (template is null || !template.IsActive)
            throw new InvalidOperationException("Form şablonu bulunamadı veya aktif değil.");

        // Only published versions count, and the highest VersionNo wins. When none is published,
        // version stays null and the designer layout is never used.
        var version = (await _uow.FormTemplateVersions.FindAsync(x =>
                x.FormTemplateId == template.Id && x.Status == FormTemplateVersionStatus.Published))
            .OrderByDescending(x => x.VersionNo)
            .FirstOrDefault();
        // Fields bound to the published version win; otherwise the template's unbound fields.
        var allFields = (await _uow.FormTemplateFields.FindAsync(x => x.FormTemplateId == template.Id)).ToList();
        // With no published version this list is empty, so the fallback below takes the fields
        // that are bound to no version. Fields of other, unpublished versions are never used.
        var fields = allFields.Where(x => version is not null && x.FormTemplateVersionId == version.Id).ToList();
        if (fields.Count == 0)
            fields = allFields.Where(x => x.FormTemplateVersionId is null).ToList();
        var fieldDtos = fields.OrderBy(x => x.SortOrder).Select(MapField).ToList();

        // Keys are trimmed and compared case-insensitively. Blank keys are dropped, a null value
        // becomes an empty string, and a later duplicate key overwrites an earlier one.
        var submitted = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var item in request.FieldValues ?? [])
        {
            if (!string.IsNullOrWhiteSpace(item.Key))
                submitted[item.Key.Trim()] = item.Value ?? string.Empty;
        }

        // The resolution context is copied with a with-expression. Data sources see only what the
        // user submitted, before defaults, and a letterhead set in the context beats the request's
        // one.
        var context = (request.ResolutionContext ?? new TemplateResolutionContextDto()) with
        {
            FormValues = submitted,
            LetterheadId = request.ResolutionContext?.LetterheadId ?? request.LetterheadId
        };
        // Starts as a copy of the submitted values, so keys that match no field survive into
        // rendering and the stored JSON.
        var raw = new Dictionary<string, string>(submitted, StringComparer.OrdinalIgnoreCase);
        foreach (var field in fieldDtos)
        {
            submitted.TryGetValue(field.Key, out var value);
            // System fields always take their value from the data source and ignore what was
            // submitted. DataSource fields use it only when the submitted value is blank. Any
            // other mode keeps the submitted value.
            var fromSource = field.ValueMode is FormFieldValueMode.System
                || (field.ValueMode is FormFieldValueMode.DataSource && string.IsNullOrWhiteSpace(value));
            if (fromSource && !string.IsNullOrWhiteSpace(field.DataSourcePath))
                value = await _dataSourceResolver.ResolveAsync(field.DataSourcePath, context, requestingUserId, cancellationToken);
            // A value still blank falls back to the field's default. For example, a DataSource
            // field with nothing submitted, an empty resolver result and default "0" ends up as
            // "0".
            raw[field.Key] = string.IsNullOrWhiteSpace(value) ? field.DefaultValue ?? string.Empty : value;
        }

        // Visibility is judged on the raw, unformatted values, and a hidden required field is not
        // checked. raw holds every field key, because the loop above sets each one.
        var visibleFields = fieldDtos.Where(x => _conditionEvaluator.Evaluate(x.VisibilityConditionJson, raw)).ToList();
        var missing = visibleFields.FirstOrDefault(x => x.IsRequired && string.IsNullOrWhiteSpace(raw[x.Key]));
        if (missing is not null)
            throw new InvalidOperationException($"Zorunlu alan boş bırakılamaz: {missing.Label}");

        // The formatted copy keeps the extra submitted keys unformatted; only template fields pass
        // through the formatter.
        var formatted = new Dictionary<string, string>(raw, StringComparer.OrdinalIgnoreCase);
        foreach (var field in fieldDtos)
            formatted[field.Key] = _valueFormatter.Format(field, raw[field.Key]);

        // The layout is used only for a Designer version whose LayoutJson parses and has at least
        // one block. Otherwise the visible fields are listed, followed by each submitted key that
        // matches no field, shown with the key as its label. For example, a submitted "note" with
        // no such field adds "note: ..." at the end.
        var html = version is { SourceMode: FormTemplateSourceMode.Designer }
                   && _layoutParser.TryParse(version.LayoutJson, out var layout, out _)
                   && layout.Blocks.Count > 0
            ? RenderLayout(layout, raw, formatted)
            : RenderFieldList(visibleFields, submitted.Keys.Where(x => fieldDtos.All(f => !f.Key.Equals(x, StringComparison.OrdinalIgnoreCase))), formatted);

        // The version DTO and the template DTO both carry the same ordered field list.
        var versionDto = version is null ? null : MapVersion(version, fieldDtos);
        var templateDto = new FormTemplateDto(
            template.Id, template.Name, template.Description ?? string.Empty, template.TemplateOriginalFileName,
            template.DefaultDocumentType, template.IsActive)
        {
            DefaultLetterheadId = template.DefaultLetterheadId,
            DefaultSubject = template.DefaultSubject,
            TemplateFilePath = template.TemplateFilePath,
            Fields = fieldDtos,
            TemplateKind = template.TemplateKind,
            CategoryKey = template.CategoryKey,
            CurrentVersion = versionDto
        };

        // The values returned to the caller are the formatted ones, including unformatted extra
        // keys, while RawValues stays internal for CreateDocumentAsync to store.
        var values = formatted.ToDictionary(x => x.Key, x => (string?)x.Value, StringComparer.OrdinalIgnoreCase);
        return new RenderedForm(template, version, raw, new FormRenderResultDto(templateDto, html, values));
    }

    /// <summary>
    /// Writes one "label: value" paragraph per entry, in order, HTML-encoding both label and value.
    /// Each key must exist in values, which RenderCoreAsync ensures for fields and extra keys
    /// alike.
    /// </summary>
    private static string RenderFieldList(
        IEnumerable<FormTemplateFieldDto> fields,
        IEnumerable<string> extraKeys,
        IReadOnlyDictionary<string, string> values)
    {
        var html = new StringBuilder();
        foreach (var (label, key) in fields.Select(x => (x.Label, x.Key)).Concat(extraKeys.Select(x => (x, x))))
            html.Append("<p><strong>").Append(Encode(label)).Append(":</strong> ").Append(Encode(values[key])).Append("</p>");
        return html.ToString();
    }

    /// <summary>
    /// Writes the text blocks of a designer layout as HTML. Signature, QR code, image and
    /// attachment blocks are left out: the document's signatories, verification code and
    /// attachments stand for them.
    /// </summary>
    private string RenderLayout(
        TemplateLayoutDocumentDto layout,
        IReadOnlyDictionary<string, string> raw,
        IReadOnlyDictionary<string, string> values)
    {
        // Block text is encoded before placeholders are replaced, so the replacement values are
        // encoded too. Unknown placeholders are kept as written instead of being blanked.
        var encodedValues = values.ToDictionary(x => x.Key, x => Encode(x.Value), StringComparer.OrdinalIgnoreCase);
        string Inline(string? text, IEnumerable<TemplateInlineSegmentDto> segments)
        {
            var html = new StringBuilder(_placeholderParser.Replace(Encode(text), encodedValues, TemplatePlaceholderDialect.DoubleBrace, preserveUnknown: true));
            foreach (var segment in segments)
            {
                // Segment kinds are matched case-insensitively. A field segment whose value is
                // empty shows its EmptyText instead, and any unknown kind is treated as plain
                // text.
                var part = segment.Kind.ToLowerInvariant() switch
                {
                    "field" => Encode(Value(segment.FieldKey) is { Length: > 0 } value ? value : segment.EmptyText),
                    "linebreak" => "<br />",
                    _ => Encode(segment.Text)
                };
                html.Append(Styled(part, segment.Style));
            }
            return html.ToString();
        }
        // Returns the formatted value, or empty for a null or unknown key.
        string Value(string? key) => key is not null && values.TryGetValue(key, out var value) ? value : string.Empty;

        var result = new StringBuilder();
        foreach (var block in layout.Blocks)
        {
            // A block with no condition, or a JSON null one, always shows. Conditions, like field
            // visibility, are tested against raw values.
            if (block.Condition is { ValueKind: not JsonValueKind.Null } condition
                && !_conditionEvaluator.Evaluate(condition.GetRawText(), raw))
                continue;

            var align = block.Style?.Alignment is { } alignment ? $" style=\"text-align:{Encode(alignment)}\"" : string.Empty;
            // Block types are matched case-insensitively; any type not listed here, including
            // signature, QR, image and attachment blocks, adds nothing.
            switch (block.Type.ToLowerInvariant())
            {
                case "heading":
                    // Heading levels are kept to valid HTML tags: level 0 gives h1 and level 9
                    // gives h6.
                    var level = Math.Clamp(block.Level, 1, 6);
                    result.Append($"<h{level}{align}>").Append(Inline(block.Text, block.Segments)).Append($"</h{level}>");
                    break;
                case "paragraph":
                case "richtext":
                    result.Append($"<p{align}>").Append(Inline(block.Text, block.Segments)).Append("</p>");
                    break;
                case "field":
                    result.Append($"<p{align}>").Append(Encode(Value(block.FieldKey))).Append("</p>");
                    break;
                case "labelfield":
                    result.Append($"<p{align}><strong>").Append(Encode(block.Label)).Append(":</strong> ")
                        .Append(Encode(Value(block.FieldKey))).Append("</p>");
                    break;
                case "table":
                    // A table block gives one header row and one row of values, one cell per
                    // column, with no repeated rows.
                    result.Append("<table><tr>");
                    foreach (var column in block.Columns) result.Append("<th>").Append(Encode(column.Header)).Append("</th>");
                    result.Append("</tr><tr>");
                    foreach (var column in block.Columns) result.Append("<td>").Append(Encode(Value(column.FieldKey))).Append("</td>");
                    result.Append("</tr></table>");
                    break;
                case "layouttable":
                    result.Append("<table>");
                    foreach (var row in block.Rows)
                    {
                        result.Append("<tr>");
                        foreach (var cell in row.Cells)
                        {
                            // Column and row spans are written exactly as the layout gives them.
                            result.Append($"<td colspan=\"{cell.ColumnSpan}\" rowspan=\"{cell.RowSpan}\">");
                            foreach (var paragraph in cell.Paragraphs)
                                result.Append("<p>").Append(Inline(paragraph.Text, paragraph.Segments)).Append("</p>");
                            result.Append("</td>");
                        }
                        result.Append("</tr>");
                    }
                    result.Append("</table>");
                    break;
                case "divider":
                    result.Append("<hr />");
                    break;
                case "spacer":
                    result.Append("<br />");
                    break;
                case "pagebreak":
                    result.Append("<div style=\"page-break-after:always\"></div>");
                    break;
            }
        }
        return result.ToString();
    }

    /// <summary>
    /// Tags wrap in a fixed order, so bold plus italic plus underline gives u around em around
    /// strong around the text.
    /// </summary>
    private static string Styled(string html, TemplateTextStyleDto? style)
    {
        if (style?.Bold == true) html = $"<strong>{html}</strong>";
        if (style?.Italic == true) html = $"<em>{html}</em>";
        if (style?.Underline == true) html = $"<u>{html}</u>";
        return html;
    }

    /// <summary>
    /// Null becomes an empty string, so callers never get null back.
    /// </summary>
    private static string Encode(string? text) => WebUtility.HtmlEncode(text ?? string.Empty);

    private static FormTemplateFieldDto MapField(FormTemplateField field) =>
        new(field.Id, field.Key, field.Label, field.FieldType, field.IsRequired, field.SortOrder)
        {
            PlaceholderText = field.PlaceholderText,
            HelpText = field.HelpText,
            DefaultValue = field.DefaultValue,
            ValueMode = field.ValueMode,
            DataSourcePath = field.DataSourcePath,
            ValidationJson = field.ValidationJson,
            FormattingJson = field.FormattingJson,
            VisibilityConditionJson = field.VisibilityConditionJson,
            LegacyAliasesJson = field.LegacyAliasesJson
        };

    private static FormTemplateVersionDto MapVersion(FormTemplateVersion version, List<FormTemplateFieldDto> fields) =>
        new(version.Id, version.FormTemplateId, version.VersionNo, version.Status, version.SourceMode, version.SchemaVersion, version.LayoutJson)
        {
            TemplateOriginalFileName = version.TemplateOriginalFileName,
            PublishedAtUtc = version.PublishedAtUtc,
            WorkflowDefinitionId = version.WorkflowDefinitionId,
            AutoStartWorkflow = version.AutoStartWorkflow,
            Fields = fields
        };

    /// <summary>
    /// Carries the entity and version from one render so CreateDocumentAsync does not load them
    /// again.
    /// </summary>
    private sealed record RenderedForm(
        FormTemplate Template,
        FormTemplateVersion? Version,
        Dictionary<string, string> RawValues,
        FormRenderResultDto Result);
}
