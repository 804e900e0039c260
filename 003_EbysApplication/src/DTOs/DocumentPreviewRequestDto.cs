/*
 * Carries the inputs for rendering a document preview: the positional parameters hold the type,
 * header, text fields and signatories, while optional init-only properties add status, dates,
 * incoming-document details, attachment references and the related item lists.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentPreviewRequestDto(
    DocumentType DocumentType,
    string? HeaderType,
    string? Title,
    string? Subject,
    string? Relevance,
    string? Content,
    List<CreateDocumentSignatoryDto> Signatories)
{
    public DocumentStatus? Status { get; init; }
    public DateTime? DocumentDate { get; init; }
    public string? DocumentNumberExternal { get; init; }
    /// <summary>
    /// If an initializer leaves these unset, they default to ElectronicShared and, below,
    /// NotApplicable, rather than to the first enum value.
    /// </summary>
    public DocumentPreparationMode PreparationMode { get; init; } = DocumentPreparationMode.ElectronicShared;
    public string? PhysicalPreparationJustification { get; init; }
    public PhysicalProcessStatus PhysicalProcessStatus { get; init; } = PhysicalProcessStatus.NotApplicable;
    public string? RecipientText { get; init; }
    public string? SignatureFooterExplanation { get; init; }
    public Guid? SdpCodeId { get; init; }
    public string? SdpCodeDisplay { get; init; }
    public Guid? LetterheadId { get; init; }
    public string? VerificationCode { get; init; }
    public string? VerificationUrl { get; init; }
    public string? IncomingSource { get; init; }
    public string? IncomingNumber { get; init; }
    public DateTime? IncomingDate { get; init; }
    public IncomingDocumentKind? IncomingDocumentKind { get; init; }
    public string? IncomingDocumentKindOther { get; init; }
    public IncomingDeliveryChannel? IncomingDeliveryChannel { get; init; }
    public string? IncomingDeliveryChannelOther { get; init; }
    public Guid? MainAttachmentId { get; init; }
    public string? MainAttachmentFileName { get; init; }
    public string? MainAttachmentContentType { get; init; }
    /// <summary>
    /// The three item lists start empty rather than null when omitted, so consumers can enumerate
    /// them directly; Signatories has no such default.
    /// </summary>
    public List<CreateDocumentInterestDto> InterestItems { get; init; } = [];
    public List<CreateDocumentDistributionDto> DistributionItems { get; init; } = [];
    public List<UploadedDocumentAttachmentDto> Attachments { get; init; } = [];
}

/// <summary>
/// Related document, interest attachment and text are all nullable, so any mix may be given; Order
/// has no range check here.
/// </summary>
public record CreateDocumentInterestDto(Guid? RelatedDocumentId, Guid? InterestAttachmentId, string? Text, int Order);
