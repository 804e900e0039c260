/*
 * Domain model for the archive module, arranged as a tree. Folder groups nest through
 * ParentFolderGroupId and own folders. Folders nest through ParentFolderId inside one group and
 * own documents. Documents own files, versions, metadata values and an optional link to a Document
 * entity. Background work is held in job rows (AI, OCR, index outbox, bulk) that share
 * AvailableAtUtc, LeaseUntilUtc, LeaseOwner and AttemptCount fields. The types carry only data and
 * defaults, with no logic of their own.
 */
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities.Archive;

/// <summary>
/// Top level of the archive tree: a null ParentFolderGroupId marks a root group, and every group,
/// root or nested, has a non-nullable DepartmentId.
/// </summary>
public class ArchiveFolderGroup : BaseEntity
{
    public Guid? ParentFolderGroupId { get; set; }
    public ArchiveFolderGroup? ParentFolderGroup { get; set; }
    public Guid DepartmentId { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    /// <summary>
    /// These ids are optional, and the group, folder and document levels each carry their own set
    /// beside a BreakInheritance flag; nothing here combines the levels.
    /// </summary>
    public Guid? DefaultMetadataSchemaId { get; set; }
    public Guid? DefaultRetentionPolicyId { get; set; }
    public Guid? ArchiveLocationId { get; set; }
    public bool BreakInheritance { get; set; }
    public Department? Department { get; set; }
    public DynamicSchema? DefaultMetadataSchema { get; set; }
    public ArchiveRetentionPolicy? DefaultRetentionPolicy { get; set; }
    public ArchiveLocation? ArchiveLocation { get; set; }
    /// <summary>
    /// Collections start empty rather than null, so a freshly built entity can be iterated or added
    /// to without a null check.
    /// </summary>
    public ICollection<ArchiveFolderGroup> Children { get; set; } = new List<ArchiveFolderGroup>();
    public ICollection<ArchiveFolder> Folders { get; set; } = new List<ArchiveFolder>();
    /// <summary>
    /// Starts as an empty array, not null.
    /// </summary>
    public byte[] RowVersion { get; set; } = [];
}

/// <summary>
/// Middle level: FolderGroupId is required while ParentFolderId is nullable, so a folder sits
/// either directly under its group or under another folder.
/// </summary>
public class ArchiveFolder : BaseEntity
{
    public Guid FolderGroupId { get; set; }
    public Guid? ParentFolderId { get; set; }
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public Guid? MetadataSchemaId { get; set; }
    public Guid? RetentionPolicyId { get; set; }
    public Guid? ArchiveLocationId { get; set; }
    /// <summary>
    /// Stays null until set; the class itself enforces nothing based on this value.
    /// </summary>
    public DateTime? ClosedAtUtc { get; set; }
    public bool BreakInheritance { get; set; }
    public ArchiveFolderGroup? FolderGroup { get; set; }
    public ArchiveFolder? ParentFolder { get; set; }
    public DynamicSchema? MetadataSchema { get; set; }
    public ArchiveRetentionPolicy? RetentionPolicy { get; set; }
    public ArchiveLocation? ArchiveLocation { get; set; }
    public ICollection<ArchiveFolder> Children { get; set; } = new List<ArchiveFolder>();
    public ICollection<ArchiveDocument> Documents { get; set; } = new List<ArchiveDocument>();
    public byte[] RowVersion { get; set; } = [];
}

/// <summary>
/// Leaf level: each document has a required FolderId, while its type, classification, retention
/// policy and location ids are all optional.
/// </summary>
public class ArchiveDocument : BaseEntity
{
    public Guid FolderId { get; set; }
    public Guid? DocumentTypeId { get; set; }
    public Guid? SecurityClassificationId { get; set; }
    public Guid? RetentionPolicyId { get; set; }
    public Guid? ArchiveLocationId { get; set; }
    public string Number { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public DateTime? DocumentDate { get; set; }
    public ArchiveDocumentSourceType SourceType { get; set; }
    public ArchiveDocumentStatus Status { get; set; }
    public bool BreakInheritance { get; set; }
    /// <summary>
    /// Both dates default to null, and Status is a separate field that nothing in this class
    /// derives from either date.
    /// </summary>
    public DateTime? RetentionDueAtUtc { get; set; }
    public DateTime? DestroyedAtUtc { get; set; }
    public ArchiveFolder? Folder { get; set; }
    public ArchiveDocumentType? DocumentType { get; set; }
    public ArchiveSecurityClassification? SecurityClassification { get; set; }
    public ArchiveRetentionPolicy? RetentionPolicy { get; set; }
    public ArchiveLocation? ArchiveLocation { get; set; }
    public ICollection<ArchiveDocumentFile> Files { get; set; } = new List<ArchiveDocumentFile>();
    public ICollection<ArchiveDocumentVersion> Versions { get; set; } = new List<ArchiveDocumentVersion>();
    /// <summary>
    /// A single reference rather than a collection, so from the document side there is at most one
    /// linked record.
    /// </summary>
    public ArchiveDocumentEbysLink? EbysLink { get; set; }
    public byte[] RowVersion { get; set; } = [];
}

/// <summary>
/// Joins an archive document to a Document by id; the preferred artifact and attachment ids are
/// both optional, so a link can exist with neither chosen.
/// </summary>
public class ArchiveDocumentEbysLink : BaseEntity
{
    public Guid ArchiveDocumentId { get; set; }
    public Guid EbysDocumentId { get; set; }
    public Guid? PreferredArtifactId { get; set; }
    public Guid? PreferredAttachmentId { get; set; }
    public ArchiveDocument? ArchiveDocument { get; set; }
    public Document? EbysDocument { get; set; }
    public DocumentArtifact? PreferredArtifact { get; set; }
    public DocumentAttachment? PreferredAttachment { get; set; }
}

public class ArchiveDocumentFile : BaseEntity
{
    public Guid ArchiveDocumentId { get; set; }
    public Guid StoredFileObjectId { get; set; }
    /// <summary>
    /// Order starts at 1 and IsPrimary at false, so a new file row is first in order but not
    /// primary until flagged.
    /// </summary>
    public int Order { get; set; } = 1;
    public bool IsPrimary { get; set; }
    public ArchiveDocument? ArchiveDocument { get; set; }
    public StoredFileObject? StoredFileObject { get; set; }
}

public class ArchiveDocumentVersion : BaseEntity
{
    public Guid ArchiveDocumentId { get; set; }
    public Guid? StoredFileObjectId { get; set; }
    /// <summary>
    /// VersionNumber defaults to 0 and the file id may be null, so a version row can exist with
    /// only a snapshot, which defaults to the empty JSON object "{}".
    /// </summary>
    public int VersionNumber { get; set; }
    public string? ChangeNote { get; set; }
    public string MetadataSnapshotJson { get; set; } = "{}";
    public ArchiveDocument? ArchiveDocument { get; set; }
    public StoredFileObject? StoredFileObject { get; set; }
}

public class ArchiveRetentionAction : BaseEntity
{
    public Guid ArchiveDocumentId { get; set; }
    public Guid RetentionPolicyId { get; set; }
    /// <summary>
    /// Action is free text rather than an enum, so its type puts no limit on its values; DueAtUtc
    /// is required, while CompletedAtUtc stays null until set.
    /// </summary>
    public string Action { get; set; } = string.Empty;
    public DateTime DueAtUtc { get; set; }
    public DateTime? CompletedAtUtc { get; set; }
    public string? DetailsJson { get; set; }
}

public class ArchiveLegalHold : BaseEntity
{
    public Guid ArchiveDocumentId { get; set; }
    public string Reason { get; set; } = string.Empty;
    public DateTime StartsAtUtc { get; set; } = DateTime.UtcNow;
    public DateTime? EndsAtUtc { get; set; }
    /// <summary>
    /// A new hold starts active, with StartsAtUtc at construction time and a null EndsAtUtc;
    /// IsActive and EndsAtUtc are independent fields, so either can change without the other.
    /// </summary>
    public bool IsActive { get; set; } = true;
    public Guid PlacedByUserId { get; set; }
}

/// <summary>
/// One request per document, with a status and a manifest defaulting to "{}"; any number of
/// ArchiveDestructionApproval rows hang off it through Approvals.
/// </summary>
public class ArchiveDestructionRequest : BaseEntity
{
    public Guid ArchiveDocumentId { get; set; }
    public Guid RequestedByUserId { get; set; }
    public Guid? RetentionPolicyId { get; set; }
    public ArchiveDestructionRequestStatus Status { get; set; }
    public string Reason { get; set; } = string.Empty;
    public string ManifestJson { get; set; } = "{}";
    public DateTime? CompletedAtUtc { get; set; }
    public byte[] RowVersion { get; set; } = [];
    public ICollection<ArchiveDestructionApproval> Approvals { get; set; } = new List<ArchiveDestructionApproval>();
}

public class ArchiveDestructionApproval : BaseEntity
{
    public Guid DestructionRequestId { get; set; }
    public Guid ApprovedByUserId { get; set; }
    /// <summary>
    /// Approved defaults to false, and DecidedAtUtc defaults to construction time.
    /// </summary>
    public bool Approved { get; set; }
    public string? Note { get; set; }
    public DateTime DecidedAtUtc { get; set; } = DateTime.UtcNow;
    public ArchiveDestructionRequest? DestructionRequest { get; set; }
}

public class ArchiveFolderMetadataValue : BaseEntity
{
    public Guid FolderId { get; set; }
    public Guid FieldId { get; set; }
    /// <summary>
    /// Defaults to the JSON literal null, so an unset value still parses as JSON instead of as an
    /// empty string.
    /// </summary>
    public string ValueJson { get; set; } = "null";
    public ArchiveFolder? Folder { get; set; }
    public DynamicSchemaField? Field { get; set; }
}

public class ArchiveDocumentMetadataValue : BaseEntity
{
    public Guid ArchiveDocumentId { get; set; }
    public Guid FieldId { get; set; }
    public string ValueJson { get; set; } = "null";
    public ArchiveDocument? ArchiveDocument { get; set; }
    public DynamicSchemaField? Field { get; set; }
}

/// <summary>
/// Attaches a DynamicSchemaField to a folder group with an IsRequired flag; the document-type class
/// below does the same per document type, while field values are held in the two metadata value
/// classes above.
/// </summary>
public class ArchiveFolderGroupMetadataField : BaseEntity
{
    public Guid FolderGroupId { get; set; }
    public Guid FieldId { get; set; }
    public bool IsRequired { get; set; }
    public ArchiveFolderGroup? FolderGroup { get; set; }
    public DynamicSchemaField? Field { get; set; }
}

public class ArchiveDocumentTypeMetadataField : BaseEntity
{
    public Guid DocumentTypeId { get; set; }
    public Guid FieldId { get; set; }
    public bool IsRequired { get; set; }
    public ArchiveDocumentType? DocumentType { get; set; }
    public DynamicSchemaField? Field { get; set; }
}

/// <summary>
/// Template nodes form their own tree inside one template through ParentNodeId and Children;
/// SortOrder defaults to 0, so sibling nodes tie unless values are set.
/// </summary>
public class ArchiveFolderTemplateNode : BaseEntity
{
    public Guid TemplateId { get; set; }
    public Guid? ParentNodeId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string CodePattern { get; set; } = string.Empty;
    public Guid? MetadataSchemaId { get; set; }
    public Guid? RetentionPolicyId { get; set; }
    public string? DefaultMetadataJson { get; set; }
    public int SortOrder { get; set; }
    public ArchiveFolderTemplate? Template { get; set; }
    public ArchiveFolderTemplateNode? ParentNode { get; set; }
    public ICollection<ArchiveFolderTemplateNode> Children { get; set; } = new List<ArchiveFolderTemplateNode>();
}

public class ArchiveMigrationMapping : BaseEntity
{
    public ArchiveMigrationSourceType SourceType { get; set; }
    public Guid SourceId { get; set; }
    public string TargetType { get; set; } = string.Empty;
    public Guid? TargetId { get; set; }
    public Guid? TargetDepartmentId { get; set; }
    public Guid? TargetFolderGroupId { get; set; }
    /// <summary>
    /// A plain string defaulting to "Pending", unlike the enum statuses on the job classes, so any
    /// check against it compares text.
    /// </summary>
    public string Status { get; set; } = "Pending";
    public string? Error { get; set; }
    public DateTime? MigratedAtUtc { get; set; }
}

public class ArchiveAiJob : BaseEntity
{
    public Guid ArchiveDocumentId { get; set; }
    /// <summary>
    /// Defaults to Queued because Queued is value 0 of ArchiveAiJobStatus; unlike ArchiveOcrJob,
    /// this class has no MaxAttempts field.
    /// </summary>
    public ArchiveAiJobStatus Status { get; set; }
    public string Model { get; set; } = string.Empty;
    public string? ModelVersion { get; set; }
    public int AttemptCount { get; set; }
    /// <summary>
    /// Starts at construction time while both lease fields start null; the OCR, outbox and bulk job
    /// classes use the same trio of fields.
    /// </summary>
    public DateTime AvailableAtUtc { get; set; } = DateTime.UtcNow;
    public DateTime? LeaseUntilUtc { get; set; }
    public string? LeaseOwner { get; set; }
    public string? LastError { get; set; }
    public byte[] RowVersion { get; set; } = [];
}

public class ArchiveAiSuggestion : BaseEntity
{
    public Guid AiJobId { get; set; }
    public Guid ArchiveDocumentId { get; set; }
    public ArchiveAiSuggestionType SuggestionType { get; set; }
    public string? FieldKey { get; set; }
    public string SuggestedValueJson { get; set; } = "null";
    public decimal Confidence { get; set; }
    public string SourcePagesJson { get; set; } = "[]";
    public string Model { get; set; } = string.Empty;
    public string? ModelVersion { get; set; }
    /// <summary>
    /// Defaults to Pending because Pending is value 0 of ArchiveAiSuggestionDecision;
    /// DecidedByUserId and DecidedAtUtc stay null until set.
    /// </summary>
    public ArchiveAiSuggestionDecision Decision { get; set; }
    public Guid? DecidedByUserId { get; set; }
    public DateTime? DecidedAtUtc { get; set; }
}

public class ArchiveOcrJob : BaseEntity
{
    public Guid ArchiveDocumentId { get; set; }
    public Guid StoredFileObjectId { get; set; }
    public ArchiveOcrJobStatus Status { get; set; }
    public int AttemptCount { get; set; }
    /// <summary>
    /// AttemptCount starts at 0 against a default MaxAttempts of 3; the class never compares the
    /// two itself.
    /// </summary>
    public int MaxAttempts { get; set; } = 3;
    public DateTime AvailableAtUtc { get; set; } = DateTime.UtcNow;
    public DateTime? LeaseUntilUtc { get; set; }
    public string? LeaseOwner { get; set; }
    public string? LastError { get; set; }
    public string Language { get; set; } = "tur+eng";
    public byte[] RowVersion { get; set; } = [];
    public ICollection<ArchiveOcrPageResult> Pages { get; set; } = new List<ArchiveOcrPageResult>();
}

/// <summary>
/// Names its aggregate by a type string plus an id; Operation defaults to "Upsert", Status is set
/// explicitly to Pending, and ProcessedAtUtc stays null until set.
/// </summary>
public class ArchiveIndexOutbox : BaseEntity
{
    public string AggregateType { get; set; } = string.Empty;
    public Guid AggregateId { get; set; }
    public string Operation { get; set; } = "Upsert";
    public string PayloadJson { get; set; } = "{}";
    public ArchiveJobStatus Status { get; set; } = ArchiveJobStatus.Pending;
    public int AttemptCount { get; set; }
    public DateTime AvailableAtUtc { get; set; } = DateTime.UtcNow;
    public DateTime? LeaseUntilUtc { get; set; }
    public string? LeaseOwner { get; set; }
    public DateTime? ProcessedAtUtc { get; set; }
    public string? LastError { get; set; }
    public byte[] RowVersion { get; set; } = [];
}

/// <summary>
/// ParametersJson defaults to "{}", and each ArchiveBulkJobItem has its own Pending status and
/// Error, so outcomes are recorded per resource as well as on the job.
/// </summary>
public class ArchiveBulkJob : BaseEntity
{
    public Guid RequestedByUserId { get; set; }
    public ArchiveBulkOperationType OperationType { get; set; }
    public ArchiveJobStatus Status { get; set; } = ArchiveJobStatus.Pending;
    public string ParametersJson { get; set; } = "{}";
    public int AttemptCount { get; set; }
    public DateTime AvailableAtUtc { get; set; } = DateTime.UtcNow;
    public DateTime? LeaseUntilUtc { get; set; }
    public string? LeaseOwner { get; set; }
    public string? Error { get; set; }
    public byte[] RowVersion { get; set; } = [];
    public ICollection<ArchiveBulkJobItem> Items { get; set; } = new List<ArchiveBulkJobItem>();
}

public class ArchiveBulkJobItem : BaseEntity
{
    public Guid BulkJobId { get; set; }
    public Guid ResourceId { get; set; }
    public ArchiveJobStatus Status { get; set; } = ArchiveJobStatus.Pending;
    public string? Error { get; set; }
    public ArchiveBulkJob? BulkJob { get; set; }
}
