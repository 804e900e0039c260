using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Form şablonu oluşturma DTO'su.
/// </summary>
public record CreateFormTemplateDto(
    string Name,
    string? Description,
    string? TemplateFilePath,
    string? TemplateOriginalFileName,
    DocumentType DefaultDocumentType,
    Guid? DefaultLetterheadId,
    string? DefaultSubject,
    bool IsActive,
    List<EditableFormTemplateFieldDto> Fields);

/// <summary>
/// Form şablonu güncelleme DTO'su.
/// </summary>
public record UpdateFormTemplateDto(
    Guid Id,
    string Name,
    string? Description,
    string? TemplateFilePath,
    string? TemplateOriginalFileName,
    DocumentType DefaultDocumentType,
    Guid? DefaultLetterheadId,
    string? DefaultSubject,
    bool IsActive,
    List<EditableFormTemplateFieldDto> Fields);

/// <summary>
/// Form alanı değer girdisi DTO'su — gösterge + değer.
/// </summary>
public record FormFieldValueInputDto(string Key, string Value);
