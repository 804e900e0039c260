using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Request for creating an official letter from a form template. Signatories and ResolutionContext
/// default to empty instances, so a body that omits them binds to empty values rather than null.
/// </summary>
public record FormSubmissionRequestDto(
    Guid FormTemplateId,
    DocumentType DocumentType,
    ConfidentialityLevel ConfidentialityLevel,
    string Title,
    string Subject,
    Guid? LetterheadId,
    List<FormFieldValueInputDto> FieldValues)
{
    /// <summary>Alıcı ziyadesi (örn. yazının alt kısmındaki özel alıcı dalı).</summary>
    public string? RecipientText { get; init; }
    /// <summary>Yazı ilgisi ("İlgi: 09.02.2026 tarih ve… sayılı yazı").</summary>
    public string? Relevance { get; init; }
    /// <summary>Kaydın hazırlanış biçimi.</summary>
    public DocumentPreparationMode PreparationMode { get; init; } = DocumentPreparationMode.SaveOnly;
    /// <summary>
    /// Evrak belirli nedenlerle fiziksel ortamda hazırlanıyorsa gerekçe.
    /// </summary>
    public string? PhysicalPreparationJustification { get; init; }
    /// <summary>
    /// Form üzerinden oluşturulacak belge için imzacıları belirtir.
    /// </summary>
    public List<CreateDocumentSignatoryDto> Signatories { get; init; } = new();
    /// <summary>
    /// Defaults to an empty context so callers can omit it.
    /// </summary>
    public TemplateResolutionContextDto ResolutionContext { get; init; } = new();
}

public record FormRenderResultDto(
    FormTemplateDto Template,
    string HtmlContent,
    Dictionary<string, string?> Values);

public record FormTemplateExportRequestDto(
    Guid FormTemplateId,
    Guid? LetterheadId,
    List<FormFieldValueInputDto> FieldValues)
{
    public string? Title { get; init; }
    public string? Subject { get; init; }
    public TemplateResolutionContextDto ResolutionContext { get; init; } = new();
}

/// <summary>
/// Carries the same export as both Word and PDF bytes, with FileBaseName shared by the two files.
/// </summary>
public record FormTemplateExportResultDto(
    string FileBaseName,
    byte[] DocxBytes,
    byte[] PdfBytes);

/// <summary>
/// IsSecret and IsRequired describe how each provider setting is entered.
/// </summary>
public record KepProviderFieldDto(string Key, string Label, bool IsSecret, bool IsRequired);
