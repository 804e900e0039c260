/*
 * Declares placeholder handling for template text. Parse lists the tokens found for the given
 * dialects, and Replace substitutes values from a dictionary.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ITemplatePlaceholderParser
{
    IReadOnlyList<TemplatePlaceholderToken> Parse(string? text, TemplatePlaceholderDialect dialects);
    /// <summary>
    /// The preserveUnknown flag defaults to false and concerns placeholders that have no matching
    /// value.
    /// </summary>
    string Replace(
        string? text,
        IReadOnlyDictionary<string, string> values,
        TemplatePlaceholderDialect dialects,
        bool preserveUnknown = false);
}
