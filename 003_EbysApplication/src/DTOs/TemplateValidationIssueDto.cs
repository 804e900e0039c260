/*
 * Describes one validation issue by severity, code and message, optionally tied to a field or
 * block.
 */
namespace Ebys.Application.DTOs;

public record TemplateValidationIssueDto(
    string Severity,
    string Code,
    string Message)
{
    public string? FieldKey { get; init; }

    public string? BlockId { get; init; }
}
