/*
 * Defines records for a bulk document generation request and its results: one request carries
 * shared document fields plus selected titles with recipient text, and each result row reports its
 * outcome beside overall Total, Created, Sent and Failed counts.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Başlık listesi (yalnızca Title + RecipientText).
/// </summary>
public record BulkDocumentTitleInputDto(
    string Title,
    string? RecipientText);

/// <summary>
/// Toplu üretim isteği.
/// </summary>
public record BulkDocumentGenerateRequestDto
{
    public DocumentType DocumentType { get; init; } = default!;
    public ConfidentialityLevel ConfidentialityLevel { get; init; } = default!;
    public string HeaderType { get; init; } = string.Empty;
    public string Title { get; init; } = string.Empty;
    public string Subject { get; init; } = string.Empty;
    public string? Relevance { get; init; }
    public string Content { get; init; } = string.Empty;
    /// <summary>
    /// Collections start empty rather than null, so an omitted list yields zero items.
    /// </summary>
    public List<CreateDocumentSignatoryDto> Signatories { get; init; } = new();

    public DateTime? DocumentDate { get; init; }
    public string? DocumentNumberExternal { get; init; }
    public string? RecipientText { get; init; }
    public Guid? SdpCodeId { get; init; }
    public Guid? LetterheadId { get; init; }

    public List<CreateDocumentInterestDto> InterestItems { get; init; } = new();
    public List<CreateDocumentDistributionDto> DistributionItems { get; init; } = new();

    public List<BulkDocumentVariableInputDto> Variables { get; init; } = new();

    /// <summary>
    /// Each selected title carries its own Title and optional RecipientText, separate from the
    /// request-level Title and RecipientText.
    /// </summary>
    public List<BulkDocumentTitleInputDto> SelectedTitles { get; init; } = new();
    /// <summary>
    /// Draft applies whenever the request does not set a mode.
    /// </summary>
    public BulkDocumentGenerationMode Mode { get; init; } = BulkDocumentGenerationMode.Draft;
}

/// <summary>
/// Toplu üretim — tek satırın üretim sonucu.
/// </summary>
public record BulkDocumentGenerateItemResultDto(
    int RowNumber,
    bool Created,
    bool SentForApproval,
    string Message)
{
    /// <summary>
    /// These init-only properties sit outside the positional parameters, so they stay null unless
    /// set in an object initializer or with expression.
    /// </summary>
    public Guid? DocumentId { get; init; }
    public string? DocumentNumber { get; init; }
    public string? Title { get; init; }
}

/// <summary>
/// Toplu üretim sonucu.
/// </summary>
public record BulkDocumentGenerateResultDto(
    int Total,
    int Created,
    int Sent,
    int Failed,
    List<BulkDocumentGenerateItemResultDto> Items);
