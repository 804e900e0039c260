/*
 * Declares one object that gathers typed repositories for every persisted entity, along with
 * session validation, saving and transaction control. Callers reach an entity through its
 * property, such as Users or ArchiveDocuments, and then work with the IRepository<T> for that
 * type. Persisting those changes goes through SaveChangesAsync, and grouping work in a transaction
 * goes through the Begin, Commit and Rollback methods. The interface itself enforces no order
 * among these calls, so that sequencing belongs to implementations and their callers. Because it
 * extends IDisposable, whoever obtains an instance is responsible for disposing it, for example
 * with a using statement.
 */
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Ebys.Domain.Entities;
using Ebys.Domain.Entities.Archive;

namespace Ebys.Domain.Interfaces;

/// <summary>
/// Inheriting System.IDisposable adds a Dispose member to this contract. Code holding an instance
/// past its scope should therefore not assume it stays usable after disposal.
/// </summary>
public interface IUnitOfWork : System.IDisposable
{
    /// <summary>
    /// Each property is get-only and typed IRepository&lt;T&gt;. The generic argument alone fixes
    /// which entity a repository handles, so adding an entity means adding a matching property here
    /// and supplying it in every implementation.
    /// </summary>
    IRepository<User> Users { get; }
    IRepository<Role> Roles { get; }
    IRepository<UserRole> UserRoles { get; }
    IRepository<Permission> Permissions { get; }
    IRepository<RolePermission> RolePermissions { get; }
    IRepository<Department> Departments { get; }
    IRepository<Title> Titles { get; }
    IRepository<Position> Positions { get; }
    IRepository<OrganizationPosition> OrganizationPositions { get; }
    IRepository<UserPosition> UserPositions { get; }
    IRepository<UserPositionRole> UserPositionRoles { get; }
    IRepository<UserPositionSdpCode> UserPositionSdpCodes { get; }
    IRepository<UserPositionLetterhead> UserPositionLetterheads { get; }
    IRepository<UserPositionArchiveLocation> UserPositionArchiveLocations { get; }
    /// <summary>
    /// The property name matches the entity name here and is not pluralised, unlike most
    /// neighbours. Code that looks up members by name must use it exactly as written.
    /// </summary>
    IRepository<UserPositionStatusHistory> UserPositionStatusHistory { get; }

    /// <summary>
    /// Document, routing, signature and workflow repositories start here. They share the same
    /// get-only shape as the identity group above, so callers cannot replace a repository through
    /// this interface.
    /// </summary>
    IRepository<Document> Documents { get; }
    IRepository<DocumentFolder> DocumentFolders { get; }
    IRepository<ArchiveLocation> ArchiveLocations { get; }
    IRepository<DocumentSavedSearch> DocumentSavedSearches { get; }
    IRepository<DocumentFollower> DocumentFollowers { get; }
    IRepository<DocumentAccessLog> DocumentAccessLogs { get; }
    IRepository<DocumentOcrJob> DocumentOcrJobs { get; }
    IRepository<DocumentLock> DocumentLocks { get; }
    IRepository<DocumentSearchIndex> DocumentSearchIndices { get; }
    IRepository<DynamicSchema> DynamicSchemas { get; }
    IRepository<DynamicSchemaField> DynamicSchemaFields { get; }
    IRepository<DocumentMetadataValue> DocumentMetadataValues { get; }
    IRepository<DocumentAttachment> DocumentAttachments { get; }
    IRepository<DocumentVersion> DocumentVersions { get; }
    IRepository<DocumentArtifact> DocumentArtifacts { get; }
    IRepository<DocumentDeadlineNotification> DocumentDeadlineNotifications { get; }
    IRepository<DocumentSignatory> DocumentSignatories { get; }
    IRepository<DocumentRoute> DocumentRoutes { get; }
    IRepository<DocumentWorkflowAction> DocumentWorkflowActions { get; }
    IRepository<DocumentDispatchSchedule> DocumentDispatchSchedules { get; }
    IRepository<DocumentSignature> DocumentSignatures { get; }
    IRepository<DocumentInterest> DocumentInterests { get; }
    IRepository<InterestAttachment> InterestAttachments { get; }
    IRepository<DocumentDistribution> DocumentDistributions { get; }
    IRepository<DocumentCreatePreviewState> DocumentCreatePreviewStates { get; }
    IRepository<Letterhead> Letterheads { get; }
    IRepository<Notification> Notifications { get; }
    IRepository<ExternalRecipient> ExternalRecipients { get; }
    IRepository<ExternalRecipientHeadingLine> ExternalRecipientHeadingLines { get; }
    IRepository<SdpCode> SdpCodes { get; }
    IRepository<DocumentComposePreset> DocumentComposePresets { get; }
    IRepository<DocumentComposePresetDistributionItem> DocumentComposePresetDistributionItems { get; }
    IRepository<DistributionPlanPreset> DistributionPlanPresets { get; }
    IRepository<DistributionPlanPresetItem> DistributionPlanPresetItems { get; }
    IRepository<ApprovalFlowPreset> ApprovalFlowPresets { get; }
    IRepository<ApprovalFlowPresetItem> ApprovalFlowPresetItems { get; }
    IRepository<WorkflowDefinition> WorkflowDefinitions { get; }
    IRepository<WorkflowDefinitionStep> WorkflowDefinitionSteps { get; }
    IRepository<WorkflowDefinitionBinding> WorkflowDefinitionBindings { get; }
    IRepository<ContentTemplate> ContentTemplates { get; }

    // Form builder
    IRepository<FormTemplate> FormTemplates { get; }
    /// <summary>
    /// The form builder block runs through FormSubmissions and is typed like every other block. Any
    /// ordering among templates, versions, fields and submissions is left to callers and
    /// implementations.
    /// </summary>
    IRepository<FormTemplateVersion> FormTemplateVersions { get; }
    IRepository<FormTemplateAccessGrant> FormTemplateAccessGrants { get; }
    IRepository<FormTemplateField> FormTemplateFields { get; }
    IRepository<FormTemplateFieldOption> FormTemplateFieldOptions { get; }
    IRepository<FormSubmission> FormSubmissions { get; }

    IRepository<SystemSetting> SystemSettings { get; }
    IRepository<UserProxy> UserProxies { get; }
    IRepository<OutgoingDelivery> OutgoingDeliveries { get; }
    IRepository<AutomationRule> AutomationRules { get; }
    IRepository<AutomationRuleCondition> AutomationRuleConditions { get; }
    IRepository<AutomationRuleAction> AutomationRuleActions { get; }
    IRepository<AutomationExecutionLog> AutomationExecutionLogs { get; }
    IRepository<CalendarEntry> CalendarEntries { get; }
    IRepository<QuickNote> QuickNotes { get; }
    IRepository<WorkTask> WorkTasks { get; }
    IRepository<WorkTaskAssignment> WorkTaskAssignments { get; }
    IRepository<InternalMessage> InternalMessages { get; }
    IRepository<InternalMessageRecipient> InternalMessageRecipients { get; }
    IRepository<InternalConversation> InternalConversations { get; }
    IRepository<InternalConversationParticipant> InternalConversationParticipants { get; }
    IRepository<CollaborationAttachment> CollaborationAttachments { get; }
    IRepository<UserFeedback> UserFeedbacks { get; }
    IRepository<AuditEvent> AuditEvents { get; }
    IRepository<LoginSecurityState> LoginSecurityStates { get; }
    IRepository<UserAccessRule> UserAccessRules { get; }
    IRepository<HelpArticle> HelpArticles { get; }
    /// <summary>
    /// The Kep-prefixed members form a group of five repositories that sit together in the
    /// declaration.
    /// </summary>
    IRepository<KepConfiguration> KepConfigurations { get; }
    IRepository<KepUserAuthorization> KepUserAuthorizations { get; }
    IRepository<KepIncomingRouteTarget> KepIncomingRouteTargets { get; }
    IRepository<KepMessage> KepMessages { get; }
    IRepository<KepMessageArtifact> KepMessageArtifacts { get; }
    IRepository<MobileSignatureTransaction> MobileSignatureTransactions { get; }
    IRepository<UserSession> UserSessions { get; }
    IRepository<RefreshToken> RefreshTokens { get; }
    IRepository<MobileDeviceInstallation> MobileDeviceInstallations { get; }
    IRepository<ApiIdempotencyRecord> ApiIdempotencyRecords { get; }
    /// <summary>
    /// Like ArchiveIndexOutbox and DesktopNotificationOutbox, this property carries the entity name
    /// without a plural suffix.
    /// </summary>
    IRepository<NotificationOutbox> NotificationOutbox { get; }
    IRepository<HelperDesktopSession> HelperDesktopSessions { get; }
    IRepository<HelperPairingRequest> HelperPairingRequests { get; }
    IRepository<DesktopNotificationOutbox> DesktopNotificationOutbox { get; }
    /// <summary>
    /// This is the only member not typed IRepository&lt;T&gt;. Its operations come from
    /// IHelperDesktopImportStore's own contract, so generic repository calls do not apply to it.
    /// </summary>
    IHelperDesktopImportStore HelperDesktopImports { get; }
    IRepository<PreparedSignaturePackage> PreparedSignaturePackages { get; }
    IRepository<DatabaseBackupOperation> DatabaseBackupOperations { get; }

    /// <summary>
    /// Archive repositories run from here to ArchiveAiSuggestions, thirty-six in all. Their entity
    /// types resolve through the two entity namespaces imported at the top.
    /// </summary>
    IRepository<ArchiveFolderGroup> ArchiveFolderGroups { get; }
    IRepository<ArchiveFolder> ArchiveFolders { get; }
    IRepository<ArchiveDocumentType> ArchiveDocumentTypes { get; }
    IRepository<ArchiveDocument> ArchiveDocuments { get; }
    IRepository<ArchiveDocumentEbysLink> ArchiveDocumentEbysLinks { get; }
    IRepository<StoredFileObject> StoredFileObjects { get; }
    IRepository<ArchiveDocumentFile> ArchiveDocumentFiles { get; }
    IRepository<ArchiveDocumentVersion> ArchiveDocumentVersions { get; }
    IRepository<ArchiveFolderMetadataValue> ArchiveFolderMetadataValues { get; }
    IRepository<ArchiveDocumentMetadataValue> ArchiveDocumentMetadataValues { get; }
    IRepository<ArchiveFolderGroupMetadataField> ArchiveFolderGroupMetadataFields { get; }
    IRepository<ArchiveDocumentTypeMetadataField> ArchiveDocumentTypeMetadataFields { get; }
    IRepository<ArchiveAccessGrant> ArchiveAccessGrants { get; }
    IRepository<ArchiveSecurityClassification> ArchiveSecurityClassifications { get; }
    IRepository<ArchiveTag> ArchiveTags { get; }
    IRepository<ArchiveDocumentTag> ArchiveDocumentTags { get; }
    IRepository<ArchiveFolderTag> ArchiveFolderTags { get; }
    IRepository<ArchiveFavorite> ArchiveFavorites { get; }
    IRepository<ArchiveRecentItem> ArchiveRecentItems { get; }
    IRepository<ArchiveRelationType> ArchiveRelationTypes { get; }
    IRepository<ArchiveRelation> ArchiveRelations { get; }
    IRepository<ArchiveFolderTemplate> ArchiveFolderTemplates { get; }
    IRepository<ArchiveFolderTemplateNode> ArchiveFolderTemplateNodes { get; }
    IRepository<ArchiveBulkJob> ArchiveBulkJobs { get; }
    IRepository<ArchiveBulkJobItem> ArchiveBulkJobItems { get; }
    IRepository<ArchiveOcrJob> ArchiveOcrJobs { get; }
    IRepository<ArchiveOcrPageResult> ArchiveOcrPageResults { get; }
    IRepository<ArchiveIndexOutbox> ArchiveIndexOutbox { get; }
    IRepository<ArchiveRetentionPolicy> ArchiveRetentionPolicies { get; }
    IRepository<ArchiveRetentionAction> ArchiveRetentionActions { get; }
    IRepository<ArchiveLegalHold> ArchiveLegalHolds { get; }
    IRepository<ArchiveDestructionRequest> ArchiveDestructionRequests { get; }
    IRepository<ArchiveDestructionApproval> ArchiveDestructionApprovals { get; }
    IRepository<ArchiveMigrationMapping> ArchiveMigrationMappings { get; }
    IRepository<ArchiveAiJob> ArchiveAiJobs { get; }
    IRepository<ArchiveAiSuggestion> ArchiveAiSuggestions { get; }

    /// <summary>
    /// Validation and the "touch" update are one awaited call, so a caller gets both from a single
    /// round trip. The session id, the user id and an idle lifetime are passed in. The result type
    /// is nullable, so callers must handle a null before using the session. The cancellation token
    /// defaults, which lets callers omit it.
    /// </summary>
    Task<UserSession?> ValidateAndTouchUserSessionAsync(System.Guid sessionId, System.Guid userId, System.TimeSpan idleLifetime, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns an int once the save finishes. The token is optional here, unlike the transaction
    /// methods below, which take none.
    /// </summary>
    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// This overload takes no isolation level, so the level used is whatever the implementation
    /// chooses.
    /// </summary>
    Task BeginTransactionAsync();
    /// <summary>
    /// Accepts any System.Data.IsolationLevel value, for example ReadCommitted or Serializable,
    /// when the caller needs a specific level.
    /// </summary>
    Task BeginTransactionAsync(System.Data.IsolationLevel isolationLevel);
    /// <summary>
    /// Commit and rollback take neither arguments nor a cancellation token. They act on whatever
    /// transaction the implementation is holding.
    /// </summary>
    Task CommitAsync();
    /// <summary>
    /// The signature returns a plain Task, so a caller learns of a failed rollback only by awaiting
    /// it and observing the exception.
    /// </summary>
    Task RollbackAsync();
}
