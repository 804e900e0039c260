/*
 * Numbered document record holding status, confidentiality, priority, type, dates, preparation
 * mode, incoming-document details, owner and creator links, and verification and publishing
 * fields. It also holds navigation collections for signatures, attachments, versions, routes,
 * distributions, locks and more. A new instance starts as a Draft with Normal confidentiality and
 * priority, Electronic preparation, physical processing NotApplicable, and VersionNo 1. Signature
 * state is read from DocumentSignatures through three computed properties that count only entries
 * whose IsValid is true.
 */
namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

public class Document : BaseEntity
{
    public string DocumentNumber { get; set; } = string.Empty;
    public DocumentStatus Status { get; set; } = DocumentStatus.Draft;
    public ConfidentialityLevel ConfidentialityLevel { get; set; } = ConfidentialityLevel.Normal;
    public DocumentPriority Priority { get; set; } = DocumentPriority.Normal;
    public string HeaderType { get; set; } = string.Empty;
    public DocumentType DocumentType { get; set; }
    public string? Relevance { get; set; }
    public string Title { get; set; } = string.Empty;
    public string Subject { get; set; } = string.Empty;
    public DateTime? DocumentDate { get; set; }
    public DateTime? DeadlineAtUtc { get; set; }
    public DocumentPreparationMode PreparationMode { get; set; } = DocumentPreparationMode.Electronic;
    public PhysicalProcessStatus PhysicalProcessStatus { get; set; } = PhysicalProcessStatus.NotApplicable;
    public string? DocumentNumberExternal { get; set; }
    public string? PhysicalPreparationJustification { get; set; }
    /// <summary>
    /// Wet-signature completion time and user are nullable and stay null on a new instance.
    /// </summary>
    public DateTime? WetSignatureCompletedAt { get; set; }
    public Guid? WetSignatureCompletedBy { get; set; }
    public string? RecipientText { get; set; }
    public string? SignatureFooterExplanation { get; set; }
    /// <summary>
    /// The SdpCode, letterhead, folder, archive location and workflow definition links are all
    /// optional. WorkflowDefinitionName is kept as text beside the workflow id.
    /// </summary>
    public Guid? SdpCodeId { get; set; }
    public Guid? LetterheadId { get; set; }
    public Guid? FolderId { get; set; }
    public Guid? ArchiveLocationId { get; set; }
    public Guid? WorkflowDefinitionId { get; set; }
    public string? WorkflowDefinitionName { get; set; }
    /// <summary>
    /// VerificationCode defaults to an empty string rather than null, while VerificationUrl is
    /// optional.
    /// </summary>
    public string VerificationCode { get; set; } = string.Empty;
    public string? VerificationUrl { get; set; }
    public bool IsPublished { get; set; }
    public DateTime? PublishedAt { get; set; }
    public string? IncomingSource { get; set; }
    public string? IncomingNumber { get; set; }
    public DateTime? IncomingDate { get; set; }
    /// <summary>
    /// Kind and delivery channel are nullable enums, so null means none was set. Each one is paired
    /// with a string field whose name ends in Other.
    /// </summary>
    public IncomingDocumentKind? IncomingDocumentKind { get; set; }
    public string? IncomingDocumentKindOther { get; set; }
    public IncomingDeliveryChannel? IncomingDeliveryChannel { get; set; }
    public string? IncomingDeliveryChannelOther { get; set; }
    public Guid? OwnerUserId { get; set; }
    public Guid? OwnerUserPositionId { get; set; }
    public Guid? OwnerOrganizationPositionId { get; set; }
    /// <summary>
    /// Owner position, title and department are also stored as plain strings next to the owner ids.
    /// They are not linked by foreign key to the related rows.
    /// </summary>
    public string? OwnerPositionSnapshot { get; set; }
    public string? OwnerTitleSnapshot { get; set; }
    public string? OwnerDepartmentSnapshot { get; set; }
    public string Content { get; set; } = string.Empty;
    /// <summary>
    /// Starts at 1 on a new document; nothing in this class increments it.
    /// </summary>
    public int VersionNo { get; set; } = 1;
    public Guid? CreatedByActorUserId { get; set; }
    public string? CreatedByActorFullName { get; set; }
    public string? CreatedByActorTitle { get; set; }
    public DateTime? DeletedAtUtc { get; set; }
    public Guid? DeletedByUserId { get; set; }
    /// <summary>
    /// The collection starts empty, so the computed properties below return false, 0 and null on a
    /// new instance.
    /// </summary>
    public ICollection<DocumentSignature> DocumentSignatures { get; set; } = new List<DocumentSignature>();

    [Obsolete("Use DocumentSignatures collection instead")]
    public bool IsElectronicallySigned { get; set; }
    [Obsolete("Use DocumentSignatures collection instead")]
    public DateTime? SignedAt { get; set; }
    [Obsolete("Use DocumentSignatures collection instead")]
    public Guid? SignedByUserId { get; set; }
    [Obsolete("Use DocumentSignatures collection instead")]
    public string? SignatureCertificateSubject { get; set; }
    [Obsolete("Use DocumentSignatures collection instead")]
    public string? SignatureCertificateSerialNumber { get; set; }
    [Obsolete("Use DocumentSignatures collection instead")]
    public byte[]? SignatureData { get; set; }
    [Obsolete("Use DocumentSignatures collection instead")]
    public string? SignatureAlgorithm { get; set; }

    /// <summary>
    /// Computed on each read by scanning DocumentSignatures in memory. It is true as soon as any
    /// entry has IsValid set.
    /// </summary>
    public bool HasSignatures => DocumentSignatures.Any(s => s.IsValid);
    /// <summary>
    /// Counts only valid signatures: two valid entries and one invalid entry give 2.
    /// </summary>
    public int SignatureCount => DocumentSignatures.Count(s => s.IsValid);
    /// <summary>
    /// Takes the latest SignedAt among valid signatures, or null if there are none. Valid entries
    /// signed at 10:00 and 12:00 plus an invalid one at 13:00 give 12:00.
    /// </summary>
    public DateTime? LastSignatureDate => DocumentSignatures.Where(s => s.IsValid).OrderByDescending(s => s.SignedAt).FirstOrDefault()?.SignedAt;

    // Navigation
    public User? OwnerUser { get; set; }
    public UserPosition? OwnerUserPosition { get; set; }
    public OrganizationPosition? OwnerOrganizationPosition { get; set; }
    public User? CreatedByActorUser { get; set; }
    public User? SignedByUser { get; set; }
    public User? WetSignatureCompletedByUser { get; set; }
    public Letterhead? Letterhead { get; set; }
    public SdpCode? SdpCode { get; set; }
    public DocumentFolder? Folder { get; set; }
    public ArchiveLocation? ArchiveLocation { get; set; }
    public WorkflowDefinition? WorkflowDefinition { get; set; }
    public DocumentSearchIndex? SearchIndex { get; set; }
    /// <summary>
    /// Every navigation collection starts as an empty list, so callers can add entries without a
    /// null check.
    /// </summary>
    public ICollection<DocumentAccessLog> AccessLogs { get; set; } = new List<DocumentAccessLog>();
    public ICollection<DocumentAttachment> Attachments { get; set; } = new List<DocumentAttachment>();
    public ICollection<DocumentVersion> Versions { get; set; } = new List<DocumentVersion>();
    public ICollection<DocumentArtifact> Artifacts { get; set; } = new List<DocumentArtifact>();
    public ICollection<DocumentDeadlineNotification> DeadlineNotifications { get; set; } = new List<DocumentDeadlineNotification>();
    public ICollection<DocumentSignatory> Signatories { get; set; } = new List<DocumentSignatory>();
    public ICollection<DocumentRoute> Routes { get; set; } = new List<DocumentRoute>();
    public ICollection<DocumentWorkflowAction> WorkflowActions { get; set; } = new List<DocumentWorkflowAction>();
    public ICollection<DocumentInterest> Interests { get; set; } = new List<DocumentInterest>();
    public ICollection<InterestAttachment> InterestAttachments { get; set; } = new List<InterestAttachment>();
    public ICollection<DocumentDistribution> Distributions { get; set; } = new List<DocumentDistribution>();
    public ICollection<OutgoingDelivery> OutgoingDeliveries { get; set; } = new List<OutgoingDelivery>();
    public ICollection<DocumentLock> Locks { get; set; } = new List<DocumentLock>();
}
