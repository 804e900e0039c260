using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

// --- Evrak ---

/// <summary>
/// DocumentDto.
/// </summary>
// Repeat of DocumentDto; the copy in its own file is the one its callers fit, so this one stays out of the build.
#if EBYS_REPEATED_DTO
public record DocumentDto(
    Guid Id,
    string DocumentNo,
    string Title,
    string? Subject,
    DocumentType DocumentType,
    DocumentStatus Status,
    DocumentPriority Priority,
    ConfidentialityLevel ConfidentialityLevel,
    string? Relevance,
    DocumentDirection Direction,
    Guid? SdpCodeId,
    string? SdpCodeDisplay,
    Guid? LetterheadId,
    Guid? FolderId,
    System.Nullable<Ebys.Domain.Enums.RecordCategory> RecordCategory,
    System.Nullable<Ebys.Domain.Enums.CaseFileStatus> CaseStatus,
    Guid? ArchiveLocationId,
    string? ArchiveCode,
    int CurrentVersionNo,
    string? RecipientText,
    bool IsFromArchive,
    string? ArchiveCategory,
    int? ArchiveRetentionYears,
    string? RetentionNote,
    DateTime CreatedDate,
    DateTime? LastModifiedDate,
    byte[] RowVersion);
#endif

/// <summary>
/// Document listesi için kısa format.
/// </summary>
public record DocumentListDto(
    Guid Id,
    string DocumentNo,
    string Title,
    DocumentType DocumentType,
    DocumentStatus Status,
    DocumentPriority Priority,
    DocumentDirection Direction,
    ConfidentialityLevel ConfidentialityLevel,
    string? SdpCodeDisplay,
    Guid? FolderId,
    DateTime CreatedDate,
    int CurrentVersionNo,
    byte[] RowVersion);

/// <summary>
/// CreateDocumentDto.
/// </summary>
// Repeat of CreateDocumentDto; the copy in its own file is the one its callers fit, so this one stays out of the build.
#if EBYS_REPEATED_DTO
public record CreateDocumentDto(
    string Title,
    string? Subject,
    DocumentType DocumentType,
    DocumentStatus Status,
    DocumentPriority Priority,
    ConfidentialityLevel ConfidentialityLevel,
    string? Relevance,
    string? Content,
    Guid? SdpCodeId,
    Guid? LetterheadId,
    Guid? FolderId,
    string? RecipientText,
    bool IsFromArchive,
    string? ArchiveCategory,
    int? ArchiveRetentionYears);
#endif

/// <summary>
/// UpdateDocumentDto.
/// </summary>
public record UpdateDocumentDto(
    string Title,
    string? Subject,
    DocumentType DocumentType,
    DocumentStatus Status,
    DocumentPriority Priority,
    ConfidentialityLevel ConfidentialityLevel,
    string? Relevance,
    string? Content,
    Guid? SdpCodeId,
    Guid? LetterheadId,
    Guid? FolderId,
    string? RecipientText,
    bool IsFromArchive,
    string? ArchiveCategory,
    int? ArchiveRetentionYears,
    byte[] RowVersion);

/// <summary>
/// DocumentIdentifierDto.
/// </summary>
public record DocumentIdentifierDto(
    Guid Id,
    string DocumentNo,
    int CurrentVersionNo,
    string? ArchiveCode,
    DateTime LastModifiedDate);

/// <summary>
/// Gelen evrak dağıtım kaydı.
/// </summary>
public record IncomingDistributionDto(
    Guid Id,
    string Target,
    bool RequiresAction,
    DateTime? DueDate,
    string? Notes,
    bool IsCompleted,
    DateTime CreatedDate);

/// <summary>
/// CreateIncomingDistributionDto.
/// </summary>
public record CreateIncomingDistributionDto(
    Guid DocumentId,
    string Target,
    bool RequiresAction,
    DateTime? DueDate,
    string? Notes);

/// <summary>
/// OutgoingDistributionDto.
/// </summary>
public record OutgoingDistributionDto(
    Guid Id,
    string Recipient,
    CommunicationType CommunicationType,
    string? Tracking,
    DocumentDistributionStatus Status,
    Guid? StampTypeId,
    string? StampTypeName,
    Guid? DispatchRecordId,
    DateTime? DispatchedAt,
    System.Nullable<Ebys.Domain.Enums.AddressChannel> AddressChannel,
    DateTime CreatedDate);

/// <summary>
/// CreateOutgoingDistributionDto.
/// </summary>
public record CreateOutgoingDistributionDto(
    Guid DocumentId,
    string Recipient,
    CommunicationType CommunicationType,
    string? Tracking,
    Guid? StampTypeId,
    System.Nullable<Ebys.Domain.Enums.AddressChannel> AddressChannel);

/// <summary>
/// dağıtım durumu dto.
/// </summary>
public record UpdateDistributionStatusDto(
    Guid Id,
    DocumentDistributionStatus Status);

/// <summary>
/// Sevk sonrası kanıt (e-posta/SMS gönderim veya teslim durumu).
/// </summary>
public record DistributionFollowUpDto(
    Guid Id,
    string IdentifierOrRecipient,
    CommunicationType CommunicationType,
    DateTime FollowUpAt,
    bool IsFailed,
    DateTime CreatedDate);

/// <summary>
/// İzler ekranındaki tek satır — asenkron e-posta/SMS gönderimleri ile elde
/// yazılan fiziksel/devlet kanıtlarını ortak bir listede birleştiren projeksiyon.
/// Kaynak: PreparedMessage (tüm durumlar) ve DocumentDistribution.DispatchRecordId
/// dolu olup OutgoingDistributions listesinde zaten yer almayanlar.
/// </summary>
public record TrailEntryDto(
    Guid Id,
    string DocumentNo,
    string DocumentTitle,
    CommunicationType CommunicationType,
    string? Identifier,
    string? Recipient,
    DateTime At,
    string Status,
    string Source);

/// <summary>
/// İzler ekranından bir e-posta/SMS gönderim satırını 'Gönderilmedi' olarak
/// işaretlerken gerekçe de alan DTO. PreparedMessage için (Id), ya da zaten
/// başarılı bir gönderimi geri almak için (DistributionFollowUp için) iki
/// seçenek de desteklenir.
/// </summary>
public record MarkTrailEntryNotSentDto(
    System.Nullable<Guid> PreparedMessageId,
    System.Nullable<Guid> DistributionFollowUpId,
    string Reason);

/// <summary>
/// GenerateDocumentNumberDto.
/// </summary>
public record GenerateDocumentNumberDto(
    Guid DocumentId,
    int Year);

// --- Versiyon ---

/// <summary>
/// DocumentVersionDto.
/// </summary>
// Repeat of DocumentVersionDto; the copy in its own file is the one its callers fit, so this one stays out of the build.
#if EBYS_REPEATED_DTO
public record DocumentVersionDto(
    Guid Id,
    int VersionNo,
    bool IsCurrentVersion,
    string? FilePath,
    System.Nullable<long> FileSize,
    System.Nullable<Guid> LetterheadId,
    string? ContentHash,
    Ebys.Domain.Enums.AccessibilityStatus AccessibilityStatus,
    string? ChangeSummary,
    DateTime CreatedDate);
#endif

// --- Onay ---

/// <summary>
/// DocumentApprovalDto.
/// </summary>
public record DocumentApprovalDto(
    Guid Id,
    Guid ApproverId,
    string? ApproverName,
    int DelegationLevel,
    Guid? ParentApprovalId,
    ApprovalStatus Status,
    DateTime? StatusUpdatedAt,
    bool NotificationSent,
    DateTime? NotificationSentAt,
    DateTime? ReminderSentAt,
    string? RejectionReason,
    string? ConditionalNote,
    DateTime CreatedDate);

/// <summary>
/// CreateDocumentApprovalDto.
/// </summary>
public record CreateDocumentApprovalDto(
    Guid DocumentId,
    Guid ApproverId,
    Guid? ParentApprovalId);

/// <summary>
/// ApproveDocumentDto.
/// </summary>
public record ApproveDocumentDto(
    Guid ApprovalId,
    Models.ApprovalDecision Decision,
    string? RejectionReason,
    string? ConditionalNote);

// --- İlişki ---

/// <summary>
/// DocumentRelationDto.
/// </summary>
public record DocumentRelationDto(
    Guid Id,
    Guid RelatedDocumentId,
    string RelatedDocumentNo,
    string RelatedDocumentTitle,
    ConnectionType ConnectionType,
    DocumentRelationSource Source,
    Guid? ReviewerId,
    DateTime? ReviewDeadline,
    DateTime? ReminderSentAt,
    string? Note,
    DateTime CreatedDate);

/// <summary>
/// CreateDocumentRelationDto.
/// </summary>
public record CreateDocumentRelationDto(
    Guid DocumentId,
    Guid RelatedDocumentId,
    ConnectionType ConnectionType,
    DocumentRelationSource Source,
    Guid? ReviewerId,
    DateTime? ReviewDeadline,
    string? Note);

// --- Ek ---

/// <summary>
/// DocumentAttachmentDto.
/// </summary>
// Repeat of DocumentAttachmentDto; the copy in its own file is the one its callers fit, so this one stays out of the build.
#if EBYS_REPEATED_DTO
public record DocumentAttachmentDto(
    Guid Id,
    int SortOrder,
    string AttachmentType,
    string Title,
    Guid? LinkedDocumentId,
    string? LinkedDocumentNo,
    string? FilePath,
    System.Nullable<long> FileSize,
    Ebys.Domain.Enums.AccessibilityStatus AccessibilityStatus,
    DateTime CreatedDate);
#endif

/// <summary>
/// CreateDocumentAttachmentDto.
/// </summary>
public record CreateDocumentAttachmentDto(
    Guid DocumentId,
    int SortOrder,
    string AttachmentType,
    string Title,
    Guid? LinkedDocumentId,
    Ebys.Domain.Enums.AccessibilityStatus AccessibilityStatus);

// --- Gözden Geçirme ---

/// <summary>
/// DocumentReviewDto.
/// </summary>
// Repeat of DocumentReviewDto; the copy in its own file is the one its callers fit, so this one stays out of the build.
#if EBYS_REPEATED_DTO
public record DocumentReviewDto(
    Guid Id,
    int ReviewNumber,
    Guid ReviewerId,
    string? ReviewerName,
    DateTime? PeriodStart,
    DateTime? PeriodEnd,
    DocumentReviewStatus Status,
    string? Notes,
    string? CorrectionNotes,
    DateTime? CompletedDate,
    DateTime CreatedDate);
#endif

// --- Uygunluk Denetimi ---

/// <summary>
/// DocumentAccessibilityCheckDto.
/// </summary>
public record DocumentAccessibilityCheckDto(
    Guid DocumentId,
    string DocumentNo,
    string? FilePath,
    System.Nullable<long> FileSize,
    string? ContentHash,
    Ebys.Domain.Enums.AccessibilityStatus Status,
    string? Notes);

// --- Saklama Yükümlülükleri ---

/// <summary>
/// RetentionObligationDto.
/// </summary>
public record RetentionObligationDto(
    Guid Id,
    Guid AssigneeId,
    string AssigneeName,
    Guid? DepartmentId,
    string? DepartmentName,
    RetentionClass RetentionClass,
    DateTime StartDate,
    DateTime SlaDeadline,
    DateTime? CompletedDate,
    bool IsCompleted,
    bool IsOverdue,
    string? Notes);

/// <summary>
/// CreateRetentionObligationDto.
/// </summary>
public record CreateRetentionObligationDto(
    Guid DocumentId,
    Guid AssigneeId,
    Guid? DepartmentId,
    RetentionClass RetentionClass,
    DateTime StartDate,
    string? Notes);

/// <summary>
/// CompleteRetentionObligationDto.
/// </summary>
public record CompleteRetentionObligationDto(
    Guid ObligationId);

// --- Devir ---

/// <summary>
/// DocumentHandoverDto.
/// </summary>
public record DocumentHandoverDto(
    Guid Id,
    Guid FromUserId,
    string? FromUserName,
    Guid ToUserId,
    string? ToUserName,
    HandoverReason? Reason,
    string? Note,
    DateTime CreatedDate);

// --- Kanban Board ---

/// <summary>
/// Kanban board DTO.
/// </summary>
public record KanbanBoardDto(
    IReadOnlyList<KanbanStatusColumnDto> Columns,
    IReadOnlyList<KanbanDepartmentRowDto> Rows,
    IReadOnlyList<KanbanCardDto> Cards,
    KanbanCellCountsDto Counts);

/// <summary>
/// Kolon durum.
/// </summary>
public record KanbanStatusColumnDto(
    DocumentStatus Status,
    string Label,
    int CardCount);

/// <summary>
/// Birim satırı.
/// </summary>
public record KanbanDepartmentRowDto(
    System.Nullable<Guid> DepartmentId,
    string DepartmentName,
    int CardCount);

/// <summary>
/// Kanban kart.
/// </summary>
public record KanbanCardDto(
    Guid DocumentId,
    string DocumentNo,
    string Title,
    DocumentStatus Status,
    DocumentPriority Priority,
    System.Nullable<Guid> DepartmentId,
    string? DepartmentName,
    System.Nullable<Guid> OwnerId,
    string? OwnerName,
    string? DocumentType,
    string? RelevanceShort,
    DateTime CreatedDate);

/// <summary>
/// Hücre sayıları.
/// </summary>
public record KanbanCellCountsDto(
    int TotalCount,
    int FilteredCount);

// --- Kaydedilmiş Arama ---

/// <summary>
/// Kaydedilmiş arama DTO.
/// </summary>
public record DocumentSavedSearchDto(
    Guid Id,
    string Name,
    string Query,
    System.Nullable<Guid> FolderId,
    string? FolderName,
    bool PublishedOnly,
    DateTime CreatedDate)
{
    // Nullable + migration default: eski kayıtlar VersionScope=Latest anlamını korur,
    // LogicalOperator de bugünkü And-only davranışını korur.
    public string? CriteriaJson { get; init; }
    /// <summary>
    /// This holds serialized column settings as raw text. Null means no stored column choice. The
    /// record does not parse or validate it, so malformed JSON is only detected where it is
    /// deserialized.
    /// </summary>
    public string? ResultColumnsJson { get; init; }
    /// <summary>
    /// This is a field name kept as free text. Null means the results are not grouped. No check
    /// here ties it to an existing field.
    /// </summary>
    public string? GroupByField { get; init; }
    /// <summary>
    /// The default applies only when the initializer does not set this property. System.Text.Json
    /// also keeps it when the JSON has no such member, so a row or payload without a scope reads as
    /// "Latest". The value is a plain string, not an enum, so nothing in this record limits it to
    /// known scopes. Any other text passes through unchanged, and comparisons elsewhere must match
    /// the exact spelling and case of "Latest".
    /// </summary>
    public string VersionScope { get; init; } = "Latest";
    /// <summary>
    /// Like VersionScope, this is a free string with the default "And". A caller that leaves it
    /// unset gets criteria combined with And, which keeps older saved searches working as before.
    /// Changing this default would silently change the meaning of every search saved without an
    /// explicit operator.
    /// </summary>
    public string LogicalOperator { get; init; } = "And";
}

/// <summary>
/// SaveDocumentSavedSearchDto.
/// </summary>
public record SaveDocumentSavedSearchDto(
    string Name,
    string Query,
    System.Nullable<Guid> FolderId,
    bool PublishedOnly)
{
    /// <summary>
    /// The criteria arrive as raw JSON text and are stored as given. Null leaves the search defined
    /// only by Query, FolderId and PublishedOnly.
    /// </summary>
    public string? CriteriaJson { get; init; }
    /// <summary>
    /// This is stored as raw JSON text. Null keeps the column layout unset.
    /// </summary>
    public string? ResultColumnsJson { get; init; }
    /// <summary>
    /// This is passed through unvalidated. Null turns grouping off for the saved search.
    /// </summary>
    public string? GroupByField { get; init; }
    /// <summary>
    /// This must keep the same default as DocumentSavedSearchDto.VersionScope. A save request that
    /// omits the scope then stores the same "Latest" meaning that a read of an old record reports.
    /// </summary>
    public string VersionScope { get; init; } = "Latest";
    /// <summary>
    /// This must keep the same default as DocumentSavedSearchDto.LogicalOperator. Otherwise a
    /// search saved without an operator would be read back with a different one than it was saved
    /// with.
    /// </summary>
    public string LogicalOperator { get; init; } = "And";
}

/// <summary>
/// Document'in versiyonlanan alanlarının donduruldugu anlık gorunum.
/// DocumentNo/IsFromArchive/Status gibi kimlik ve süreç alanları
/// dondurulmaz — bunlar versiyonlardan bağımsız kalır.
/// </summary>
public record DocumentVersionSnapshotDto(
    string Title,
    string? Subject,
    string? Relevance,
    string? Content,
    DocumentType DocumentType,
    DocumentPriority Priority,
    ConfidentialityLevel ConfidentialityLevel,
    string? RecipientText,
    Guid? SdpCodeId,
    Guid? LetterheadId,
    Guid? FolderId,
    Guid? ArchiveLocationId);
