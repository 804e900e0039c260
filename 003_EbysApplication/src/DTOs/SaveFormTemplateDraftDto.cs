/*
 * Records for saving a form template draft: the input carries name, kind, layout and editable
 * fields, and the result reports the draft's version id, number and validation issues.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record SaveFormTemplateDraftDto(Guid FormTemplateId, Guid? VersionId, string Name, string? Description,
    FormTemplateKind TemplateKind, FormTemplateSourceMode SourceMode, string LayoutJson, List<EditableFormTemplateFieldDto> Fields)
{
    /// <summary>
    /// Optional values are init-only, so callers set them in an object initializer after the
    /// positional arguments.
    /// </summary>
    public string? CategoryKey { get; init; }
    public string? TemplateFilePath { get; init; }
    public string? TemplateOriginalFileName { get; init; }
    public Guid? WorkflowDefinitionId { get; init; }
    public bool AutoStartWorkflow { get; init; }
}

/// <summary>
/// Issues is exposed read-only alongside the template and version identifiers.
/// </summary>
public record FormTemplateDraftResultDto(Guid FormTemplateId, Guid VersionId, int VersionNo, IReadOnlyList<TemplateValidationIssueDto> Issues);
