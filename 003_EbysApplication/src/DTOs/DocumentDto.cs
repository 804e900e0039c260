/*
 * Immutable record carrying a document's data, built from a positional core plus many optional
 * init-only properties. The computed members at the end summarize signatures: each first picks a
 * signature list through ActiveSignatures, then reads the most recent entry by SignedAt. They are
 * recomputed on every access and store nothing.
 */
using System.Linq;
using Ebys.Application.Common;
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentDto(
    Guid Id,
    string DocumentNumber,
    DocumentType DocumentType,
    DocumentStatus Status,
    ConfidentialityLevel ConfidentialityLevel,
    string HeaderType,
    string Title,
    string Subject,
    string? Relevance,
    string? Content,
    int VersionNo,
    string OwnerUserFullName,
    DateTime CreatedDate,
    List<DocumentAttachmentDto> Attachments,
    List<DocumentSignatoryDto> Signatories,
    List<DocumentSignatureDto> Signatures
)
{
    public string? OwnerUserTitleDisplay { get; init; }
    /// <summary>
    /// Init-only defaults apply whenever an initializer leaves them unset, so a record built
    /// without these properties reports Normal priority, Electronic preparation and a None physical
    /// status.
    /// </summary>
    public DocumentPriority Priority { get; init; } = DocumentPriority.Normal;
    public Guid? FolderId { get; init; }
    public string? FolderName { get; init; }
    public Guid? ArchiveLocationId { get; init; }
    public string? ArchiveLocationDisplay { get; init; }
    public Guid? WorkflowDefinitionId { get; init; }
    public string? WorkflowDefinitionName { get; init; }
    public bool IsPublished { get; init; }
    public DateTime? PublishedAt { get; init; }
    public DocumentLockDto? ActiveLock { get; init; }
    public DateTime? DocumentDate { get; init; }
    public DateTime? DeadlineAtUtc { get; init; }
    public string? DocumentNumberExternal { get; init; }
    public DocumentPreparationMode PreparationMode { get; init; } = DocumentPreparationMode.Electronic;
    public string? PhysicalPreparationJustification { get; init; }
    public PhysicalProcessStatus PhysicalProcessStatus { get; init; } = PhysicalProcessStatus.None;
    public DateTime? WetSignatureCompletedAt { get; init; }
    public Guid? WetSignatureCompletedBy { get; init; }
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
    /// These lists start empty so a record created without them can still be enumerated.
    /// </summary>
    public List<DocumentInterestItemDto> InterestItems { get; init; } = new();
    public List<DocumentDistributionItemDto> DistributionItems { get; init; } = new();
    public List<DocumentRouteTargetDto> RouteTargets { get; init; } = new();
    public List<DocumentSignatureDto> ElectronicSignatures { get; init; } = new();
    public List<DocumentMetadataItemDto> MetadataItems { get; init; } = new();
    public string? SearchSourceSummary { get; init; }
    public string? SearchIndexStatus { get; init; }
    public string? SearchWarningSummary { get; init; }
    public DateTime? SearchIndexedAt { get; init; }
    public string? SearchMatchExcerpt { get; init; }
    public DateTime? PendingDispatchScheduledForUtc { get; init; }

    /// <summary>
    /// One list wins entirely, and the two are never merged. For example, an empty
    /// ElectronicSignatures list and two entries in Signatures yield those two, so SignatureCount
    /// is 2. If ElectronicSignatures holds even one entry, Signatures is ignored.
    /// </summary>
    private List<DocumentSignatureDto> ActiveSignatures => ElectronicSignatures.Any() ? ElectronicSignatures : Signatures;
    public bool IsElectronicallySigned => ActiveSignatures.Any();
    /// <summary>
    /// This sorts descending by SignedAt and takes the first entry. OrderByDescending is stable, so
    /// when SignedAt values tie, the entry listed earliest wins. With no signatures this yields
    /// null. SignedAt below returns the same value.
    /// </summary>
    public DateTime? LastSignedAt => ActiveSignatures
        .OrderByDescending(s => s.SignedAt)
        .FirstOrDefault()?.SignedAt;
    public int SignatureCount => ActiveSignatures.Count;
    public string? SignedByUserFullName => ActiveSignatures
        .OrderByDescending(s => s.SignedAt)
        .FirstOrDefault()?.UserFullName;
    public DateTime? SignedAt => ActiveSignatures
        .OrderByDescending(s => s.SignedAt)
        .FirstOrDefault()?.SignedAt;
    /// <summary>
    /// The latest signature's subject goes through TurkishEncodingRepair.Normalize. When there are
    /// no signatures, the argument passed is null.
    /// </summary>
    public string? SignatureCertificateSubject => TurkishEncodingRepair.Normalize(ActiveSignatures
        .OrderByDescending(s => s.SignedAt)
        .FirstOrDefault()?.CertificateSubject);
    /// <summary>
    /// This is built from the two derived values above, so it follows the same latest-signature
    /// choice.
    /// </summary>
    public string? SignatureCertificateOwner => TurkishEncodingRepair.GetCertificateOwner(
        SignatureCertificateSubject,
        SignedByUserFullName);
    public string? SignatureCertificateSerialNumber => ActiveSignatures
        .OrderByDescending(s => s.SignedAt)
        .FirstOrDefault()?.CertificateSerialNumber;
    public string? SignatureAlgorithm => ActiveSignatures
        .OrderByDescending(s => s.SignedAt)
        .FirstOrDefault()?.SignatureAlgorithm;
    /// <summary>
    /// Comparing with true turns the null that comes from an empty list into false.
    /// </summary>
    public bool LatestSignatureHasTimestamp => ActiveSignatures
        .OrderByDescending(s => s.SignedAt)
        .FirstOrDefault()?.HasTimestamp == true;
}
