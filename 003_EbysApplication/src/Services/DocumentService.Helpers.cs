/*
 * Holds the private search, criterion-matching and display helpers used by DocumentService.
 * Free-text search checks a document's own fields, its tag-stripped content, its search index text
 * and its metadata labels and values. Structured criteria turn a field name into a string, taken
 * from either the live document or a version's JSON snapshot, and pass it to CompareCriterion.
 * CreateSnapshotJson writes the snapshot shape that MatchesVersionCriterion reads back.
 * NormalizeSearchText underlies both content matching and excerpt building, so matched text and
 * excerpts share one whitespace form.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Microsoft.Extensions.Logging;

namespace Ebys.Application.Services;

public partial class DocumentService
{
    /// <summary>
    /// Tests sources in a fixed order and returns on the first hit; a null searchIndex or
    /// metadataItems simply skips that source.
    /// </summary>
    private static bool MatchesQuery(Document document, string term, DocumentSearchIndex? searchIndex, IReadOnlyCollection<DocumentMetadataSearchItemDto>? metadataItems)
    {
        if (ContainsTerm(document.DocumentNumber, term))
        {
            return true;
        }

        if (ContainsTerm(document.DocumentNumberExternal, term))
        {
            return true;
        }

        if (ContainsTerm(document.Subject, term))
        {
            return true;
        }

        if (ContainsTerm(document.Title, term))
        {
            return true;
        }

        if (ContainsTerm(document.Relevance, term))
        {
            return true;
        }

        if (ContainsTerm(document.IncomingSource, term))
        {
            return true;
        }

        if (ContainsTerm(document.RecipientText, term))
        {
            return true;
        }

        // Tags are replaced before matching, so tag names and attribute text cannot satisfy the
        // term.
        if (ContainsTerm(StripHtmlTags(document.Content), term))
        {
            return true;
        }

        if (ContainsTerm(searchIndex?.SearchText, term))
        {
            return true;
        }

        return metadataItems is not null && metadataItems.Any(x =>
            ContainsTerm(x.Label, term) || ContainsTerm(x.Value, term));
    }

    /// <summary>
    /// Only these document values go into the snapshot; document number and dates are absent, which
    /// is why version criteria read those from the current document.
    /// </summary>
    private static string CreateSnapshotJson(Document document)
    {
        var snapshot = new DocumentVersionSnapshotDto(
            document.Title,
            document.Subject,
            document.Relevance,
            document.Content,
            document.DocumentType,
            document.Priority,
            document.ConfidentialityLevel,
            document.RecipientText,
            document.SdpCodeId,
            document.LetterheadId,
            document.FolderId,
            document.ArchiveLocationId);

        return JsonSerializer.Serialize(snapshot);
    }

    /// <summary>
    /// Searches the raw JSON text, so property names and JSON-escaped characters are part of what
    /// the term is matched against.
    /// </summary>
    private static bool VersionContains(DocumentVersion version, string term)
    {
        return ContainsTerm(version.Content, term)
            || ContainsTerm(version.SnapshotJson, term)
            || ContainsTerm(version.MetadataSnapshotJson, term);
    }

    private static bool MatchesCriterion(Document document, IReadOnlyCollection<DocumentMetadataSearchItemDto>? metadata, DocumentSearchCriterionDto criterion)
    {
        // Dates become round-trip "O" strings and enums become their integer text, so ordered
        // operators can parse them back. For "metadata:" fields, the text after the 9-character
        // prefix must parse as a GUID. An unknown field or a bad GUID yields null, which
        // CompareCriterion treats as empty.
        var actual = criterion.Field switch
        {
            nameof(Document.DocumentNumber) => document.DocumentNumber,
            nameof(Document.Title) => document.Title,
            nameof(Document.Subject) => document.Subject,
            nameof(Document.Content) => StripHtmlTags(document.Content),
            nameof(Document.CreatedDate) => document.CreatedDate.ToString("O"),
            nameof(Document.DocumentDate) => document.DocumentDate?.ToString("O"),
            nameof(Document.Priority) => ((int)document.Priority).ToString(),
            nameof(Document.DocumentType) => ((int)document.DocumentType).ToString(),
            _ when criterion.Field.StartsWith("metadata:", StringComparison.OrdinalIgnoreCase)
                   && Guid.TryParse(criterion.Field[9..], out var fieldId) => metadata?.FirstOrDefault(x => x.FieldId == fieldId)?.Value,
            _ => null
        };
        return CompareCriterion(actual, criterion.Operator, criterion.Value);
    }

    private static bool MatchesVersionCriterion(Document document, DocumentVersion version, DocumentSearchCriterionDto criterion)
    {
        // A version without a snapshot cannot satisfy any criterion.
        if (string.IsNullOrWhiteSpace(version.SnapshotJson))
        {
            return false;
        }

        var snapshot = JsonSerializer.Deserialize<DocumentVersionSnapshotDto>(version.SnapshotJson);
        if (snapshot is null)
        {
            return false;
        }

        string? actual;
        switch (criterion.Field)
        {
            // Number and dates come from the current document because the snapshot does not store
            // them; the other fields use the version's stored values.
            case nameof(Document.DocumentNumber):
                actual = document.DocumentNumber;
                break;
            case nameof(Document.Title):
                actual = snapshot.Title;
                break;
            case nameof(Document.Subject):
                actual = snapshot.Subject;
                break;
            case nameof(Document.Content):
                actual = StripHtmlTags(snapshot.Content);
                break;
            case nameof(Document.CreatedDate):
                actual = document.CreatedDate.ToString("O");
                break;
            case nameof(Document.DocumentDate):
                actual = document.DocumentDate?.ToString("O");
                break;
            case nameof(Document.Priority):
                actual = ((int)snapshot.Priority).ToString();
                break;
            case nameof(Document.DocumentType):
                actual = ((int)snapshot.DocumentType).ToString();
                break;
            default:
                // Unlike MatchesCriterion, the metadata id is not parsed as a GUID here but
                // compared as text inside FindMetadataSnapshotValue.
                actual = criterion.Field.StartsWith("metadata:", StringComparison.OrdinalIgnoreCase)
                    ? FindMetadataSnapshotValue(version.MetadataSnapshotJson, criterion.Field[9..])
                    : null;
                break;
        }

        return CompareCriterion(actual, criterion.Operator, criterion.Value);
    }

    /// <summary>
    /// Expects a JSON array of objects with FieldId and Value; the first item whose FieldId text
    /// matches case-insensitively wins. A non-array root makes EnumerateArray throw, and a
    /// non-string, non-null Value makes GetString throw.
    /// </summary>
    private static string? FindMetadataSnapshotValue(string? json, string fieldId)
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return null;
        }

        using var document = JsonDocument.Parse(json);
        foreach (var item in document.RootElement.EnumerateArray())
        {
            if (item.TryGetProperty("FieldId", out var fieldIdElement) &&
                string.Equals(fieldIdElement.ToString(), fieldId, StringComparison.OrdinalIgnoreCase) &&
                item.TryGetProperty("Value", out var valueElement))
            {
                return valueElement.GetString();
            }
        }

        return null;
    }

    /// <summary>
    /// Nulls become empty strings, and any unrecognised operator falls back to Contains. With an
    /// empty expected value, Contains is always true, so such a criterion matches every document.
    /// </summary>
    private static bool CompareCriterion(string? actual, string operation, string? expected)
    {
        actual ??= string.Empty;
        expected ??= string.Empty;

        return operation switch
        {
            "Equals" => actual.Equals(expected, StringComparison.CurrentCultureIgnoreCase),
            "StartsWith" => actual.StartsWith(expected, StringComparison.CurrentCultureIgnoreCase),
            "GreaterOrEqual" => CompareOrdered(actual, expected) >= 0,
            "LessOrEqual" => CompareOrdered(actual, expected) <= 0,
            _ => actual.Contains(expected, StringComparison.CurrentCultureIgnoreCase)
        };
    }

    /// <summary>
    /// Tries a decimal comparison first, then DateTime, then culture-aware text, all using the
    /// current culture. For example, "10" against "9" parses as decimals and compares 10 &gt; 9,
    /// whereas plain text comparison would place "10" before "9".
    /// </summary>
    private static int CompareOrdered(string actual, string expected)
    {
        if (decimal.TryParse(actual, out var actualNumber) && decimal.TryParse(expected, out var expectedNumber))
        {
            return actualNumber.CompareTo(expectedNumber);
        }

        if (DateTime.TryParse(actual, out var actualDate) && DateTime.TryParse(expected, out var expectedDate))
        {
            return actualDate.CompareTo(expectedDate);
        }

        return string.Compare(actual, expected, StringComparison.CurrentCultureIgnoreCase);
    }

    /// <summary>
    /// Picks the first source that contains the term, in an order that differs from MatchesQuery.
    /// Metadata is flattened as "Label: Value | Label: Value". If the term matched only a field not
    /// listed here, such as the document number, the result is null.
    /// </summary>
    private static string? BuildSearchMatchExcerpt(Document document, DocumentSearchIndex? searchIndex, IReadOnlyCollection<DocumentMetadataSearchItemDto>? metadataItems, string term)
    {
        var metadataText = metadataItems is null
            ? null
            : string.Join(" | ", metadataItems.Select(x => $"{x.Label}: {x.Value}"));

        return BuildExcerpt(document.Subject, term)
               ?? BuildExcerpt(document.Title, term)
               ?? BuildExcerpt(document.Relevance, term)
               ?? BuildExcerpt(metadataText, term)
               ?? BuildExcerpt(searchIndex?.SearchText, term)
               ?? BuildExcerpt(StripHtmlTags(document.Content), term);
    }

    private static string? BuildExcerpt(string? text, string term)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }

        var normalized = NormalizeSearchText(text);
        if (string.IsNullOrWhiteSpace(normalized))
        {
            return null;
        }

        // The position is taken in normalized text, so the window below counts collapsed
        // whitespace.
        var index = normalized.IndexOf(term, StringComparison.CurrentCultureIgnoreCase);
        if (index < 0)
        {
            return null;
        }

        // Up to 60 characters before the term and 60 after it are kept. For example, with index
        // 100, a 5-character term and 300 normalized characters: start is 40 and length is
        // min(260, 125) = 125. The window ends at 165, so ellipses are added on both sides.
        var start = Math.Max(0, index - 60);
        var length = Math.Min(normalized.Length - start, term.Length + 120);

        var excerpt = normalized.Substring(start, length).Trim();

        if (start > 0)
        {
            excerpt = "…" + excerpt;
        }

        if (start + length < normalized.Length)
        {
            excerpt = excerpt + "…";
        }

        return excerpt;
    }

    private static string StripHtmlTags(string? html)
    {
        if (string.IsNullOrWhiteSpace(html))
        {
            return string.Empty;
        }

        // The lazy pattern removes each tag up to its first '>', and the space keeps words on
        // either side of a tag apart. Because '.' does not match newlines here, a tag split across
        // lines is left in place.
        return NormalizeSearchText(Regex.Replace(html, "<.*?>", " "));
    }

    private static string NormalizeSearchText(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return string.Empty;
        }

        // Collapses every run of whitespace into one space and trims the ends, so "a\n\t b "
        // becomes "a b".
        var sb = new StringBuilder(value.Length);
        var previousWasWhitespace = false;

        foreach (var ch in value)
        {
            if (char.IsWhiteSpace(ch))
            {
                if (!previousWasWhitespace)
                {
                    sb.Append(' ');
                    previousWasWhitespace = true;
                }

                continue;
            }

            sb.Append(ch);
            previousWasWhitespace = false;
        }

        return sb.ToString().Trim();
    }

    /// <summary>
    /// Formats an SDP code as "Code - Name", returning null when no id is given or no entity is
    /// found.
    /// </summary>
    private async Task<string?> BuildSdpCodeDisplayAsync(Guid? sdpCodeId)
    {
        if (!sdpCodeId.HasValue)
        {
            return null;
        }

        var entity = await _uow.SdpCodes.GetByIdAsync(sdpCodeId.Value);
        return entity is null ? null : $"{entity.Code} - {entity.Name}";
    }

    private static string? BuildArchiveLocationDisplay(ArchiveLocation? archiveLocation)
    {
        if (archiveLocation is null)
        {
            return null;
        }

        var parts = new[]
        {
            archiveLocation.Name,
            archiveLocation.Building,
            archiveLocation.Room,
            archiveLocation.Cabinet,
            archiveLocation.Shelf
        };

        // Keeps only non-blank parts, so Name "Main" and Room "12" give "Main / 12". If every part
        // is blank, Name is returned as it stands.
        var display = string.Join(" / ", parts.Where(x => !string.IsNullOrWhiteSpace(x)));
        return string.IsNullOrWhiteSpace(display) ? archiveLocation.Name : display;
    }
}
