/*
 * Holds one help article's HTML content, optional image, ordering, publish flag and version, keyed
 * by a route string.
 */
namespace Ebys.Application.DTOs;

public record HelpArticleDto(
    Guid   Id,
    string RouteKey,
    string Title,
    string HtmlContent,
    string? ImageFileName,
    int    SortOrder,
    bool   IsPublished,
    int    Version,
    DateTime UpdatedAtUtc);
