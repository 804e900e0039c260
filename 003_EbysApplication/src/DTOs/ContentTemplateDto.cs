/*
 * Records for reading, creating and updating a content template's name, HTML body and optional
 * description; only the create record has no Id.
 */
namespace Ebys.Application.DTOs;

public record ContentTemplateDto(
    Guid Id,
    string Name,
    string HtmlContent)
{
    public string? Description { get; init; }
}

public record CreateContentTemplateDto(
    string Name,
    string HtmlContent)
{
    public string? Description { get; init; }
}

public record UpdateContentTemplateDto(
    Guid Id,
    string Name,
    string HtmlContent)
{
    public string? Description { get; init; }
}
