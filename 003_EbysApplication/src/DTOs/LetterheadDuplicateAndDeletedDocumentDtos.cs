using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Letterhead şablonu güncelleme DTO.
/// </summary>
public record UpdateLetterheadDto(
    Guid Id,
    string Name,
    LetterheadTemplateType TemplateType,
    string? LogoPath,
    string? SecondaryLogoPath,
    LogoPosition LogoPosition,
    int LogoWidth,
    int LogoHeight,
    bool ShowHeaderText,
    bool UseFullWidthHeaderBand,
    string? Line1,
    string? Line2,
    string? Line3,
    string? InstitutionCode,
    string? FooterAddress,
    string? FooterPhone,
    string? FooterEmail,
    string? FooterKep,
    string? FooterWeb,
    bool IsDefault,
    bool IsActive);

/// <summary>
/// Aynı dosyanın tekrar eklendiğini gösteren DTO.
/// </summary>
public record DuplicateFileMatchDto(
    Guid DocumentId,
    string DocumentNumber,
    string FileName,
    string SourceType);

/// <summary>
/// Silinmiş evrak listesi için DTO.
/// </summary>
public record DeletedDocumentDto(
    Guid Id,
    string DocumentNumber,
    string Subject,
    DocumentType DocumentType,
    DateTime CreatedDate,
    DateTime? DeletedAtUtc,
    Guid? DeletedByUserId,
    string? DeletedByFullName);
