/*
 * Turns one request into a batch of documents, one per row, by filling single-brace placeholders
 * in a shared template with each row's values and saving each result as a draft, optionally
 * sending it for approval. Request checks run first: placeholders are collected, variable lists
 * are split into lines, titles are normalized, and the row count is derived and checked against
 * the title count. Any of these checks that fails throws before a document is saved. Inside the
 * loop, each row's failure is caught and recorded as an item, so later rows still run and the
 * result reports per-row outcomes and totals.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public class DocumentBatchGenerationService : IDocumentBatchGenerationService
{
    private readonly IDocumentService _documentService;
    private readonly IHtmlContentSanitizer _contentSanitizer;
    private readonly IWorkflowService _workflowService;
    private readonly ITemplatePlaceholderParser _placeholderParser;

    /// <summary>
    /// The placeholder parser is optional and falls back to a new TemplatePlaceholderParser, so
    /// callers that inject none still get parsing and replacement.
    /// </summary>
    public DocumentBatchGenerationService(
        IDocumentService documentService,
        IWorkflowService workflowService,
        IHtmlContentSanitizer contentSanitizer,
        ITemplatePlaceholderParser? placeholderParser = null)
    {
        _documentService = documentService;
        _workflowService = workflowService;
        _contentSanitizer = contentSanitizer;
        _placeholderParser = placeholderParser ?? new TemplatePlaceholderParser();
    }

    public async Task<BulkDocumentGenerateResultDto> GenerateAsync(BulkDocumentGenerateRequestDto request, Guid ownerUserId, string performedBy)
    {
        ArgumentNullException.ThrowIfNull(request);
        var placeholders = ExtractPlaceholders(request.Content);
        var variables = NormalizeVariables(request.Variables);
        var titles = NormalizeTitles(request);
        if (titles.Count == 0)
        {
            throw new InvalidOperationException("Toplu evrak üretimi için en az bir başlık seçilmelidir.");
        }

        // The row count comes from the variable lists when the template has placeholders, and from
        // the title count otherwise.
        var rowCount = ResolveRowCount(placeholders, variables, titles);
        ValidateTitleCount(titles, rowCount);

        var items = new List<BulkDocumentGenerateItemResultDto>();
        var createdCount = 0;
        var sentCount = 0;
        var failedCount = 0;
        for (var rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            // A single title is reused for every row; otherwise ValidateTitleCount has ensured
            // there is exactly one title per row.
            var title = titles.Count == 1 ? titles[0] : titles[rowIndex];
            var rowNumber = rowIndex + 1;
            try
            {
                var content = ReplacePlaceholders(request.Content, placeholders, variables, rowIndex);
                var createDto = BuildCreateDocumentDto(request, title, content);
                var document = await _documentService.SaveDraftAsync(createDto, ownerUserId, performedBy);
                createdCount++;

                // In both item branches the first flag is true because the draft was saved; the
                // second is true only when approval sending succeeds.
                if (request.Mode == BulkDocumentGenerationMode.SendForApproval)
                {
                    try
                    {
                        await _workflowService.SendForApprovalAsync(document.Id, performedBy);
                        sentCount++;
                        items.Add(new BulkDocumentGenerateItemResultDto(rowNumber, true, true, "Belge oluşturuldu ve onaya gönderildi.")
                        {
                            DocumentId = document.Id,
                            DocumentNumber = document.DocumentNumber,
                            Title = title.Title
                        });
                    }
                    catch (Exception ex)
                    {
                        // A failed approval send still leaves the saved draft, so the row counts
                        // as both created and failed. For example, with 3 rows where row 2 fails
                        // to save and row 3 fails to send, the totals are created 2, sent 1,
                        // failed 2.
                        failedCount++;
                        items.Add(new BulkDocumentGenerateItemResultDto(rowNumber, true, false, $"Belge oluşturuldu ancak onaya gönderilemedi: {ex.Message}")
                        {
                            DocumentId = document.Id,
                            DocumentNumber = document.DocumentNumber,
                            Title = title.Title
                        });
                    }
                }
                else
                {
                    items.Add(new BulkDocumentGenerateItemResultDto(rowNumber, true, false, "Belge taslak olarak kaydedildi.")
                    {
                        DocumentId = document.Id,
                        DocumentNumber = document.DocumentNumber,
                        Title = title.Title
                    });
                }
            }
            catch (Exception ex)
            {
                failedCount++;
                items.Add(new BulkDocumentGenerateItemResultDto(rowNumber, false, false, ex.Message) { Title = title.Title });
            }
        }

        return new BulkDocumentGenerateResultDto(rowCount, createdCount, sentCount, failedCount, items);
    }

    /// <summary>
    /// Every request-level field and signatory is copied into each row's DTO; only the title,
    /// recipient text and content vary per row. The content is sanitized after substitution, so the
    /// inserted variable values pass through the sanitizer as well.
    /// </summary>
    private CreateDocumentDto BuildCreateDocumentDto(BulkDocumentGenerateRequestDto request, BulkDocumentTitleInputDto title, string content)
        => new(
            request.DocumentType,
            request.ConfidentialityLevel,
            request.HeaderType,
            title.Title,
            request.Subject,
            request.Relevance,
            _contentSanitizer.Sanitize(content),
            request.Signatories.Select(x => new CreateDocumentSignatoryDto(x.UserId, x.SignatoryType, x.Order)).ToList())
        {
            DocumentDate = request.DocumentDate,
            DocumentNumberExternal = request.DocumentNumberExternal,
            RecipientText = title.RecipientText,
            SdpCodeId = request.SdpCodeId,
            LetterheadId = request.LetterheadId,
            InterestItems = request.InterestItems.Select(x => new CreateDocumentInterestDto(x.RelatedDocumentId, x.InterestAttachmentId, x.Text, x.Order)).ToList(),
            DistributionItems = request.DistributionItems.Select(x => new CreateDocumentDistributionDto(x.DistributionType, x.DepartmentId, x.UserId, x.DisplayText, x.Order)).ToList()
        };

    /// <summary>
    /// Returns distinct placeholder names in order of first appearance, compared case-sensitively.
    /// Blank content yields an empty list, and each placeholder in the list must then have a
    /// matching variable list.
    /// </summary>
    private List<string> ExtractPlaceholders(string? content)
    {
        if (string.IsNullOrWhiteSpace(content))
        {
            return [];
        }

        var unique = new HashSet<string>(StringComparer.Ordinal);
        var values = new List<string>();
        foreach (var token in _placeholderParser.Parse(content, TemplatePlaceholderDialect.SingleBrace))
        {
            var name = token.Key;
            if (unique.Add(name))
            {
                values.Add(name);
            }
        }

        return values;
    }

    /// <summary>
    /// Entries without a name are skipped, and a repeated name throws. Each variable's values are
    /// split into non-blank lines, so one multi-line string supplies several rows.
    /// </summary>
    private static Dictionary<string, List<string>> NormalizeVariables(IEnumerable<BulkDocumentVariableInputDto>? variables)
    {
        var normalized = new Dictionary<string, List<string>>(StringComparer.Ordinal);
        foreach (var variable in variables ?? [])
        {
            if (string.IsNullOrEmpty(variable.Name)) continue;
            if (!normalized.TryAdd(variable.Name, ParseLines(variable.Values)))
            {
                throw new InvalidOperationException($"\"{variable.Name}\" değişkeni birden fazla kez gönderildi.");
            }
        }

        return normalized;
    }

    /// <summary>
    /// For each selected title, the recipient text is used if present, otherwise the title. Entries
    /// where both are blank are dropped. A missing title is taken from the first non-empty
    /// recipient line. If nothing usable was selected, the request's own RecipientText and Title
    /// are used the same way to build a single title.
    /// </summary>
    private static List<BulkDocumentTitleInputDto> NormalizeTitles(BulkDocumentGenerateRequestDto request)
    {
        var titles = new List<BulkDocumentTitleInputDto>();
        foreach (var selected in request.SelectedTitles ?? [])
        {
            var recipient = !string.IsNullOrWhiteSpace(selected.RecipientText) ? selected.RecipientText.Trim() : selected.Title?.Trim() ?? string.Empty;
            if (string.IsNullOrWhiteSpace(recipient)) continue;
            var title = string.IsNullOrWhiteSpace(selected.Title) ? GetTitleLine(recipient) : selected.Title!.Trim();
            titles.Add(new BulkDocumentTitleInputDto(title, recipient));
        }

        if (titles.Count == 0)
        {
            var legacy = !string.IsNullOrWhiteSpace(request.RecipientText) ? request.RecipientText.Trim() : request.Title?.Trim() ?? string.Empty;
            if (!string.IsNullOrWhiteSpace(legacy))
            {
                var title = string.IsNullOrWhiteSpace(request.Title) ? GetTitleLine(legacy) : request.Title.Trim();
                titles.Add(new BulkDocumentTitleInputDto(title, legacy));
            }
        }

        return titles;
    }

    /// <summary>
    /// Every placeholder needs a variable with at least one value, and all lists must have the same
    /// length, which becomes the row count. Variables that no placeholder references are ignored.
    /// For example, {a} with 3 lines and {b} with 3 lines gives 3 rows, while {b} with 2 lines
    /// throws.
    /// </summary>
    private static int ResolveRowCount(IReadOnlyCollection<string> placeholders, IReadOnlyDictionary<string, List<string>> variables, IReadOnlyCollection<BulkDocumentTitleInputDto> titles)
    {
        if (placeholders.Count == 0)
        {
            return titles.Count;
        }

        var counts = new List<int>();
        foreach (var placeholder in placeholders)
        {
            if (!variables.TryGetValue(placeholder, out var values)) throw new InvalidOperationException($"\"{placeholder}\" değişkeni için değer listesi zorunludur.");
            if (values.Count == 0) throw new InvalidOperationException($"\"{placeholder}\" değişkeni için en az bir değer girilmelidir.");
            counts.Add(values.Count);
        }

        var expected = counts[0];
        if (counts.Any(x => x != expected)) throw new InvalidOperationException("Tüm değişken listeleri aynı sayıda satır içermelidir.");
        return expected;
    }

    /// <summary>
    /// With 4 rows, either 1 or 4 titles pass and 2 titles throw. With no placeholders, the row
    /// count already equals the title count, so this check cannot fail.
    /// </summary>
    private static void ValidateTitleCount(IReadOnlyCollection<BulkDocumentTitleInputDto> titles, int rowCount)
    {
        if (titles.Count != 1 && titles.Count != rowCount)
        {
            throw new InvalidOperationException("Başlık sayısı 1 olmalı veya üretilecek evrak sayısıyla bire bir eşleşmelidir.");
        }
    }

    /// <summary>
    /// Looks up each placeholder's value at rowIndex. The equal-length check in ResolveRowCount
    /// keeps that index within every list.
    /// </summary>
    private string ReplacePlaceholders(string content, IEnumerable<string> placeholders, IReadOnlyDictionary<string, List<string>> variables, int rowIndex)
    {
        var replacements = placeholders.ToDictionary(
            placeholder => placeholder,
            placeholder => variables[placeholder][rowIndex],
            StringComparer.Ordinal);

        return _placeholderParser.Replace(content, replacements, TemplatePlaceholderDialect.SingleBrace, true);
    }

    /// <summary>
    /// Normalizes CRLF to LF before splitting and drops whitespace-only lines, keeping the other
    /// lines untrimmed. For example, ["x\r\n\r\ny", "z"] becomes ["x", "y", "z"]. A null sequence
    /// or a null value contributes nothing.
    /// </summary>
    private static List<string> ParseLines(IEnumerable<string> values)
    {
        var result = new List<string>();
        foreach (var value in values ?? [])
        {
            foreach (var line in (value ?? string.Empty).Replace("\r\n", "\n", StringComparison.Ordinal).Split('\n'))
            {
                if (!string.IsNullOrWhiteSpace(line)) result.Add(line);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the first non-empty trimmed line, or an empty string if there is none. Callers only
    /// pass non-blank recipient text, so in practice a line is found.
    /// </summary>
    private static string GetTitleLine(string recipientText)
        => recipientText.Split(["\r\n", "\n"], StringSplitOptions.RemoveEmptyEntries)
            .Select(x => x.Trim())
            .FirstOrDefault(x => x.Length > 0) ?? string.Empty;
}
