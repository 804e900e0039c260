/*
 * Finds placeholder tokens in text using up to four bracket styles chosen by flags, then
 * substitutes values for them. Parse runs each enabled pattern, keeps one token per identical span
 * and sorts by position; Replace edits the text from the last token backwards so earlier indices
 * stay valid.
 */
using System.Text.RegularExpressions;
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public sealed class TemplatePlaceholderParser : ITemplatePlaceholderParser
{
    /// <summary>
    /// Order matters: for "{(x)}" both ParenthesizedBrace and SingleBrace (key "(x)") match the
    /// same span, and Parse keeps the earlier entry. The lookarounds stop SingleBrace matching
    /// inside "{{x}}".
    /// </summary>
    private static readonly IReadOnlyList<(TemplatePlaceholderDialect Dialect, Regex Pattern)> Patterns =
    [
        (TemplatePlaceholderDialect.DoubleBrace, new Regex(@"\{\{([^{}\r\n]+)\}\}", RegexOptions.Compiled)),
        (TemplatePlaceholderDialect.ParenthesizedBrace, new Regex(@"\{\(([^{}\r\n]+)\)\}", RegexOptions.Compiled)),
        (TemplatePlaceholderDialect.Bracket, new Regex(@"\[([^\[\]\r\n]+)\]", RegexOptions.Compiled)),
        (TemplatePlaceholderDialect.SingleBrace, new Regex(@"(?<!\{)\{([^{}\r\n]+)\}(?!\})", RegexOptions.Compiled))
    ];

    public IReadOnlyList<TemplatePlaceholderToken> Parse(string? text, TemplatePlaceholderDialect dialects)
    {
        if (string.IsNullOrEmpty(text) || dialects == TemplatePlaceholderDialect.None)
            return Array.Empty<TemplatePlaceholderToken>();

        var tokens = new List<TemplatePlaceholderToken>();

        foreach (var (dialect, pattern) in Patterns)
        {
            if (!dialects.HasFlag(dialect))
                continue;

            tokens.AddRange(pattern.Matches(text).Select(match => new TemplatePlaceholderToken(
                match.Value,
                match.Groups[1].Value.Trim(),
                match.Index,
                match.Length,
                dialect)));
        }

        // Only tokens with identical index and length collapse; tokens that merely overlap all
        // remain.
        return tokens
            .Where(x => !string.IsNullOrWhiteSpace(x.Key))
            .GroupBy(x => (x.Index, x.Length))
            .Select(x => x.First())
            .OrderBy(x => x.Index)
            .ToList();
    }

    public string Replace(
        string? text,
        IReadOnlyDictionary<string, string> values,
        TemplatePlaceholderDialect dialects,
        bool preserveUnknown = false)
    {
        var result = text ?? string.Empty;
        // Holds the start of the last replaced span, so any later (earlier-positioned) token
        // ending past it overlaps that edit.
        var editStart = int.MaxValue;

        foreach (var token in Parse(result, dialects).OrderByDescending(x => x.Index))
        {
            // A token that overlaps a span already replaced is skipped.
            if (token.Index + token.Length > editStart)
                continue;

            // An exact key is tried first, then the first case-insensitive match in the
            // dictionary's enumeration order.
            if (!values.TryGetValue(token.Key, out var replacement))
            {
                var entry = values.FirstOrDefault(x => string.Equals(x.Key, token.Key, StringComparison.OrdinalIgnoreCase));
                if (entry.Key is not null)
                    replacement = entry.Value;
            }

            // When preserveUnknown is false, an unknown token is replaced with an empty string.
            if (!values.ContainsKey(token.Key) && !values.Any(x => string.Equals(x.Key, token.Key, StringComparison.OrdinalIgnoreCase)) && preserveUnknown)
                continue;

            result = result
                .Remove(token.Index, token.Length)
                .Insert(token.Index, replacement ?? string.Empty);
            editStart = token.Index;
        }

        return result;
    }
}
