/*
 * Records one placeholder occurrence: raw text, key, start index, length and dialect.
 */
namespace Ebys.Application.DTOs;

public record TemplatePlaceholderToken(
    string RawText,
    string Key,
    int Index,
    int Length,
    TemplatePlaceholderDialect Dialect);
