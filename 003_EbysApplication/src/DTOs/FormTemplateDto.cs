/*
 * Records that carry form template data between layers: a summary row for listings, a detailed
 * view with its fields and current version, and the result of uploading a template file.
 * Constructor parameters hold the required values, and init-only properties add optional ones.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record FormTemplateListItemDto(
    Guid   Id,
    string Name,
    string Description,
    string TemplateOriginalFileName,
    DocumentType DefaultDocumentType,
    bool   IsActive,
    int    FieldCount,
    DateTime CreatedDate,
    string CreatedBy)
{
    public string? DefaultSubject { get; init; }
    public Guid? DefaultLetterheadId { get; init; }
    /// <summary>
    /// An object initializer that leaves these out gets the Editable kind and version number 1.
    /// </summary>
    public FormTemplateKind TemplateKind { get; init; } = FormTemplateKind.Editable;
    public string? CategoryKey { get; init; }
    public int VersionNo { get; init; } = 1;
    public FormTemplateVersionStatus? VersionStatus { get; init; }
}

public record FormTemplateDto(
    Guid   Id,
    string Name,
    string Description,
    string TemplateOriginalFileName,
    DocumentType DefaultDocumentType,
    bool   IsActive)
{
    public Guid? DefaultLetterheadId { get; init; }
    public string? DefaultSubject { get; init; }
    public string TemplateFilePath { get; init; } = string.Empty;
    /// <summary>
    /// Starts as an empty list, so the fields can be looped over without a null check.
    /// </summary>
    public List<FormTemplateFieldDto> Fields { get; init; } = [];
    public FormTemplateKind TemplateKind { get; init; } = FormTemplateKind.Editable;
    public string? CategoryKey { get; init; }
    public FormTemplateVersionDto? CurrentVersion { get; init; }
}

public record FormTemplateUploadResultDto(
    string           StoredTemplateFilePath,
    string           TemplateOriginalFileName,
    List<EditableFormTemplateFieldDto> Fields);
