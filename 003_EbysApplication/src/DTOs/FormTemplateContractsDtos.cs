/*
 * Records that carry form template data: preview requests, access grants, submissions and a layout
 * document with page settings. They hold data only, and their init defaults mean a new instance
 * starts on an A4 portrait page with empty blocks.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record TemplatePreviewRequestDto(
    SaveFormTemplateDraftDto Draft,
    List<FormFieldValueInputDto> FieldValues)
{
    /// <summary>
    /// Defaults to a new instance, so a request built without a context still has one to read.
    /// </summary>
    public TemplateResolutionContextDto Context { get; init; } = new();
}

public record TemplateAccessGrantDto(
    Guid? Id,
    FormTemplatePrincipalType PrincipalType,
    Guid? PrincipalId,
    FormTemplateAccessLevel AccessLevel);

public record FormSubmissionDto(
    Guid Id,
    Guid FormTemplateId,
    Guid FormTemplateVersionId,
    FormSubmissionStatus Status,
    string FieldValuesJson,
    DateTime CreatedDate)
{
    /// <summary>
    /// These optional values stay null unless set by an initializer.
    /// </summary>
    public Guid? DocumentId { get; init; }
    public DateTime? SubmittedAtUtc { get; init; }
    public DateTime? CompletedAtUtc { get; init; }
}

public sealed record TemplateLayoutDocumentDto
{
    /// <summary>
    /// A layout built without a value reports schema version 2.
    /// </summary>
    public int SchemaVersion { get; init; } = 2;
    public TemplatePageSettingsDto Page { get; init; } = new();
    public TemplateTextStyleDto DefaultStyle { get; init; } = new();
    public List<TemplateLayoutBlockDto> Blocks { get; init; } = [];
}

public sealed record TemplatePageSettingsDto
{
    public string Size { get; init; } = "A4";
    public string Orientation { get; init; } = "portrait";
    /// <summary>
    /// Every margin defaults to 20 mm.
    /// </summary>
    public decimal MarginTopMm { get; init; } = 20;
    public decimal MarginRightMm { get; init; } = 20;
    public decimal MarginBottomMm { get; init; } = 20;
    public decimal MarginLeftMm { get; init; } = 20;
}
