/*
 * Immutable record for one numbered version of a form template, with its layout JSON, optional
 * publishing and workflow details, and its fields.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record FormTemplateVersionDto(Guid Id, Guid FormTemplateId, int VersionNo, FormTemplateVersionStatus Status,
    FormTemplateSourceMode SourceMode, int SchemaVersion, string LayoutJson)
{
    public string? TemplateOriginalFileName { get; init; }
    public DateTime? PublishedAtUtc { get; init; }
    public Guid? WorkflowDefinitionId { get; init; }
    public bool AutoStartWorkflow { get; init; }
    /// <summary>
    /// Starts as an empty list rather than null when an initializer omits it.
    /// </summary>
    public List<FormTemplateFieldDto> Fields { get; init; } = [];
}
