/*
 * Shares one context and one transaction state among all repositories and the import store, so
 * everything they mark is written by a single SaveChangesAsync and covered by the same open
 * transaction. The repository properties hand out cached Repository instances made by Repo.
 * ValidateAndTouchUserSessionAsync checks a session against the clock and writes its new activity
 * times directly. BeginAsync, CommitAsync and RollbackAsync keep a depth counter and a
 * rollback-only flag over the single outermost transaction. RollbackOutermostAsync and
 * EndTransactionAsync reset that state, and a rollback also clears the change tracker. Dispose
 * releases the transaction and the context.
 */
using System.Data;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Interfaces;
using Ebys.Infrastructure.Services;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Ebys.Infrastructure.Persistence;

/// <summary>
/// IUnitOfWork over one EbysDbContext. Repositories are made on first use and share the context.
/// Transactions nest: a BeginTransactionAsync while one is open joins it, the matching
/// CommitAsync only closes that level, and the outermost CommitAsync commits. A RollbackAsync on
/// an inner level dooms the whole transaction: the outermost level then rolls back, and an
/// outermost CommitAsync rolls back and throws.
/// </summary>
public sealed class UnitOfWork : IUnitOfWork
{
    /// <summary>
    /// Shared by every repository and the import store, and disposed with the unit.
    /// </summary>
    private readonly EbysDbContext _context;
    private readonly IClock _clock;
    /// <summary>
    /// One Repository per entity type, keyed by typeof(T) and created on first request.
    /// </summary>
    private readonly Dictionary<Type, object> _repositories = new();
    /// <summary>
    /// Created on the first use of HelperDesktopImports.
    /// </summary>
    private IHelperDesktopImportStore? _helperDesktopImports;
    /// <summary>
    /// Holds only the outermost transaction; a nested Begin adds depth instead of opening another.
    /// </summary>
    private IDbContextTransaction? _transaction;
    /// <summary>
    /// Counts open levels: 0 without a transaction, 1 for the outermost, and one more for each
    /// nested Begin.
    /// </summary>
    private int _transactionDepth;
    /// <summary>
    /// Once set, it stays set until the outermost level ends, whatever the inner levels do
    /// afterwards.
    /// </summary>
    private bool _rollbackOnly;

    /// <summary>
    /// Without a clock argument, session checks read the time from SystemClock.
    /// </summary>
    public UnitOfWork(EbysDbContext context) : this(context, new SystemClock())
    {
    }

    public UnitOfWork(EbysDbContext context, IClock clock)
    {
        _context = context;
        _clock = clock;
    }

    /// <summary>
    /// The cast back is valid because each entry is stored under its own type's key. A second
    /// request for T returns the same instance, so its state is shared by all callers of the unit.
    /// </summary>
    private IRepository<T> Repo<T>() where T : BaseEntity
    {
        if (!_repositories.TryGetValue(typeof(T), out var repository))
        {
            repository = new Repository<T>(_context);
            _repositories[typeof(T)] = repository;
        }
        return (IRepository<T>)repository;
    }

    /// <summary>
    /// Each property goes through Repo, so the first access creates the repository and later ones
    /// reuse it; all of them write through the shared context.
    /// </summary>
    public IRepository<User> Users => Repo<User>();
    public IRepository<Role> Roles => Repo<Role>();
    public IRepository<UserRole> UserRoles => Repo<UserRole>();
    public IRepository<Permission> Permissions => Repo<Permission>();
    public IRepository<RolePermission> RolePermissions => Repo<RolePermission>();
    public IRepository<Department> Departments => Repo<Department>();
    public IRepository<Title> Titles => Repo<Title>();
    public IRepository<Position> Positions => Repo<Position>();
    public IRepository<OrganizationPosition> OrganizationPositions => Repo<OrganizationPosition>();
    public IRepository<UserPosition> UserPositions => Repo<UserPosition>();
    public IRepository<UserPositionRole> UserPositionRoles => Repo<UserPositionRole>();
    public IRepository<UserPositionSdpCode> UserPositionSdpCodes => Repo<UserPositionSdpCode>();
    public IRepository<UserPositionLetterhead> UserPositionLetterheads => Repo<UserPositionLetterhead>();
    public IRepository<UserPositionArchiveLocation> UserPositionArchiveLocations => Repo<UserPositionArchiveLocation>();
    public IRepository<UserPositionStatusHistory> UserPositionStatusHistory => Repo<UserPositionStatusHistory>();
    public IRepository<Document> Documents => Repo<Document>();
    public IRepository<DocumentFolder> DocumentFolders => Repo<DocumentFolder>();
    public IRepository<ArchiveLocation> ArchiveLocations => Repo<ArchiveLocation>();
    public IRepository<DocumentSavedSearch> DocumentSavedSearches => Repo<DocumentSavedSearch>();
    public IRepository<DocumentFollower> DocumentFollowers => Repo<DocumentFollower>();
    public IRepository<DocumentAccessLog> DocumentAccessLogs => Repo<DocumentAccessLog>();
    public IRepository<DocumentOcrJob> DocumentOcrJobs => Repo<DocumentOcrJob>();
    public IRepository<DocumentLock> DocumentLocks => Repo<DocumentLock>();
    public IRepository<DocumentSearchIndex> DocumentSearchIndices => Repo<DocumentSearchIndex>();
    public IRepository<DynamicSchema> DynamicSchemas => Repo<DynamicSchema>();
    public IRepository<DynamicSchemaField> DynamicSchemaFields => Repo<DynamicSchemaField>();
    public IRepository<DocumentMetadataValue> DocumentMetadataValues => Repo<DocumentMetadataValue>();
    public IRepository<DocumentAttachment> DocumentAttachments => Repo<DocumentAttachment>();
    public IRepository<DocumentVersion> DocumentVersions => Repo<DocumentVersion>();
    public IRepository<DocumentArtifact> DocumentArtifacts => Repo<DocumentArtifact>();
    public IRepository<DocumentDeadlineNotification> DocumentDeadlineNotifications => Repo<DocumentDeadlineNotification>();
    public IRepository<DocumentSignatory> DocumentSignatories => Repo<DocumentSignatory>();
    public IRepository<DocumentRoute> DocumentRoutes => Repo<DocumentRoute>();
    public IRepository<DocumentWorkflowAction> DocumentWorkflowActions => Repo<DocumentWorkflowAction>();
    public IRepository<DocumentDispatchSchedule> DocumentDispatchSchedules => Repo<DocumentDispatchSchedule>();
    public IRepository<DocumentSignature> DocumentSignatures => Repo<DocumentSignature>();
    public IRepository<DocumentInterest> DocumentInterests => Repo<DocumentInterest>();
    public IRepository<InterestAttachment> InterestAttachments => Repo<InterestAttachment>();
    public IRepository<DocumentDistribution> DocumentDistributions => Repo<DocumentDistribution>();
    public IRepository<DocumentCreatePreviewState> DocumentCreatePreviewStates => Repo<DocumentCreatePreviewState>();
    public IRepository<Letterhead> Letterheads => Repo<Letterhead>();
    public IRepository<Notification> Notifications => Repo<Notification>();
    public IRepository<ExternalRecipient> ExternalRecipients => Repo<ExternalRecipient>();
    public IRepository<ExternalRecipientHeadingLine> ExternalRecipientHeadingLines => Repo<ExternalRecipientHeadingLine>();
    public IRepository<SdpCode> SdpCodes => Repo<SdpCode>();
    public IRepository<DocumentComposePreset> DocumentComposePresets => Repo<DocumentComposePreset>();
    public IRepository<DocumentComposePresetDistributionItem> DocumentComposePresetDistributionItems => Repo<DocumentComposePresetDistributionItem>();
    public IRepository<DistributionPlanPreset> DistributionPlanPresets => Repo<DistributionPlanPreset>();
    public IRepository<DistributionPlanPresetItem> DistributionPlanPresetItems => Repo<DistributionPlanPresetItem>();
    public IRepository<ApprovalFlowPreset> ApprovalFlowPresets => Repo<ApprovalFlowPreset>();
    public IRepository<ApprovalFlowPresetItem> ApprovalFlowPresetItems => Repo<ApprovalFlowPresetItem>();
    public IRepository<WorkflowDefinition> WorkflowDefinitions => Repo<WorkflowDefinition>();
    public IRepository<WorkflowDefinitionStep> WorkflowDefinitionSteps => Repo<WorkflowDefinitionStep>();
    public IRepository<WorkflowDefinitionBinding> WorkflowDefinitionBindings => Repo<WorkflowDefinitionBinding>();
    public IRepository<ContentTemplate> ContentTemplates => Repo<ContentTemplate>();
    public IRepository<FormTemplate> FormTemplates => Repo<FormTemplate>();
    public IRepository<FormTemplateVersion> FormTemplateVersions => Repo<FormTemplateVersion>();
    public IRepository<FormTemplateAccessGrant> FormTemplateAccessGrants => Repo<FormTemplateAccessGrant>();
    public IRepository<FormTemplateField> FormTemplateFields => Repo<FormTemplateField>();
    public IRepository<FormTemplateFieldOption> FormTemplateFieldOptions => Repo<FormTemplateFieldOption>();
    public IRepository<FormSubmission> FormSubmissions => Repo<FormSubmission>();
    public IRepository<SystemSetting> SystemSettings => Repo<SystemSetting>();
    public IRepository<UserProxy> UserProxies => Repo<UserProxy>();
    public IRepository<OutgoingDelivery> OutgoingDeliveries => Repo<OutgoingDelivery>();
    public IRepository<AutomationRule> AutomationRules => Repo<AutomationRule>();
    public IRepository<AutomationRuleCondition> AutomationRuleConditions => Repo<AutomationRuleCondition>();
    public IRepository<AutomationRuleAction> AutomationRuleActions => Repo<AutomationRuleAction>();
    public IRepository<AutomationExecutionLog> AutomationExecutionLogs => Repo<AutomationExecutionLog>();
    public IRepository<CalendarEntry> CalendarEntries => Repo<CalendarEntry>();
    public IRepository<QuickNote> QuickNotes => Repo<QuickNote>();
    public IRepository<WorkTask> WorkTasks => Repo<WorkTask>();
    public IRepository<WorkTaskAssignment> WorkTaskAssignments => Repo<WorkTaskAssignment>();
    public IRepository<InternalMessage> InternalMessages => Repo<InternalMessage>();
    public IRepository<InternalMessageRecipient> InternalMessageRecipients => Repo<InternalMessageRecipient>();
    public IRepository<InternalConversation> InternalConversations => Repo<InternalConversation>();
    public IRepository<InternalConversationParticipant> InternalConversationParticipants => Repo<InternalConversationParticipant>();
    public IRepository<CollaborationAttachment> CollaborationAttachments => Repo<CollaborationAttachment>();
    public IRepository<UserFeedback> UserFeedbacks => Repo<UserFeedback>();
    public IRepository<AuditEvent> AuditEvents => Repo<AuditEvent>();
    public IRepository<LoginSecurityState> LoginSecurityStates => Repo<LoginSecurityState>();
    public IRepository<UserAccessRule> UserAccessRules => Repo<UserAccessRule>();
    public IRepository<HelpArticle> HelpArticles => Repo<HelpArticle>();
    public IRepository<KepConfiguration> KepConfigurations => Repo<KepConfiguration>();
    public IRepository<KepUserAuthorization> KepUserAuthorizations => Repo<KepUserAuthorization>();
    public IRepository<KepIncomingRouteTarget> KepIncomingRouteTargets => Repo<KepIncomingRouteTarget>();
    public IRepository<KepMessage> KepMessages => Repo<KepMessage>();
    public IRepository<KepMessageArtifact> KepMessageArtifacts => Repo<KepMessageArtifact>();
    public IRepository<MobileSignatureTransaction> MobileSignatureTransactions => Repo<MobileSignatureTransaction>();
    public IRepository<UserSession> UserSessions => Repo<UserSession>();
    public IRepository<RefreshToken> RefreshTokens => Repo<RefreshToken>();
    public IRepository<MobileDeviceInstallation> MobileDeviceInstallations => Repo<MobileDeviceInstallation>();
    public IRepository<ApiIdempotencyRecord> ApiIdempotencyRecords => Repo<ApiIdempotencyRecord>();
    public IRepository<NotificationOutbox> NotificationOutbox => Repo<NotificationOutbox>();
    public IRepository<HelperDesktopSession> HelperDesktopSessions => Repo<HelperDesktopSession>();
    public IRepository<HelperPairingRequest> HelperPairingRequests => Repo<HelperPairingRequest>();
    public IRepository<DesktopNotificationOutbox> DesktopNotificationOutbox => Repo<DesktopNotificationOutbox>();
    public IRepository<PreparedSignaturePackage> PreparedSignaturePackages => Repo<PreparedSignaturePackage>();
    public IRepository<DatabaseBackupOperation> DatabaseBackupOperations => Repo<DatabaseBackupOperation>();
    public IRepository<ArchiveFolderGroup> ArchiveFolderGroups => Repo<ArchiveFolderGroup>();
    public IRepository<ArchiveFolder> ArchiveFolders => Repo<ArchiveFolder>();
    public IRepository<ArchiveDocumentType> ArchiveDocumentTypes => Repo<ArchiveDocumentType>();
    public IRepository<ArchiveDocument> ArchiveDocuments => Repo<ArchiveDocument>();
    public IRepository<ArchiveDocumentEbysLink> ArchiveDocumentEbysLinks => Repo<ArchiveDocumentEbysLink>();
    public IRepository<StoredFileObject> StoredFileObjects => Repo<StoredFileObject>();
    public IRepository<ArchiveDocumentFile> ArchiveDocumentFiles => Repo<ArchiveDocumentFile>();
    public IRepository<ArchiveDocumentVersion> ArchiveDocumentVersions => Repo<ArchiveDocumentVersion>();
    public IRepository<ArchiveFolderMetadataValue> ArchiveFolderMetadataValues => Repo<ArchiveFolderMetadataValue>();
    public IRepository<ArchiveDocumentMetadataValue> ArchiveDocumentMetadataValues => Repo<ArchiveDocumentMetadataValue>();
    public IRepository<ArchiveFolderGroupMetadataField> ArchiveFolderGroupMetadataFields => Repo<ArchiveFolderGroupMetadataField>();
    public IRepository<ArchiveDocumentTypeMetadataField> ArchiveDocumentTypeMetadataFields => Repo<ArchiveDocumentTypeMetadataField>();
    public IRepository<ArchiveAccessGrant> ArchiveAccessGrants => Repo<ArchiveAccessGrant>();
    public IRepository<ArchiveSecurityClassification> ArchiveSecurityClassifications => Repo<ArchiveSecurityClassification>();
    public IRepository<ArchiveTag> ArchiveTags => Repo<ArchiveTag>();
    public IRepository<ArchiveDocumentTag> ArchiveDocumentTags => Repo<ArchiveDocumentTag>();
    public IRepository<ArchiveFolderTag> ArchiveFolderTags => Repo<ArchiveFolderTag>();
    public IRepository<ArchiveFavorite> ArchiveFavorites => Repo<ArchiveFavorite>();
    public IRepository<ArchiveRecentItem> ArchiveRecentItems => Repo<ArchiveRecentItem>();
    public IRepository<ArchiveRelationType> ArchiveRelationTypes => Repo<ArchiveRelationType>();
    public IRepository<ArchiveRelation> ArchiveRelations => Repo<ArchiveRelation>();
    public IRepository<ArchiveFolderTemplate> ArchiveFolderTemplates => Repo<ArchiveFolderTemplate>();
    public IRepository<ArchiveFolderTemplateNode> ArchiveFolderTemplateNodes => Repo<ArchiveFolderTemplateNode>();
    public IRepository<ArchiveBulkJob> ArchiveBulkJobs => Repo<ArchiveBulkJob>();
    public IRepository<ArchiveBulkJobItem> ArchiveBulkJobItems => Repo<ArchiveBulkJobItem>();
    public IRepository<ArchiveOcrJob> ArchiveOcrJobs => Repo<ArchiveOcrJob>();
    public IRepository<ArchiveOcrPageResult> ArchiveOcrPageResults => Repo<ArchiveOcrPageResult>();
    public IRepository<ArchiveIndexOutbox> ArchiveIndexOutbox => Repo<ArchiveIndexOutbox>();
    public IRepository<ArchiveRetentionPolicy> ArchiveRetentionPolicies => Repo<ArchiveRetentionPolicy>();
    public IRepository<ArchiveRetentionAction> ArchiveRetentionActions => Repo<ArchiveRetentionAction>();
    public IRepository<ArchiveLegalHold> ArchiveLegalHolds => Repo<ArchiveLegalHold>();
    public IRepository<ArchiveDestructionRequest> ArchiveDestructionRequests => Repo<ArchiveDestructionRequest>();
    public IRepository<ArchiveDestructionApproval> ArchiveDestructionApprovals => Repo<ArchiveDestructionApproval>();
    public IRepository<ArchiveMigrationMapping> ArchiveMigrationMappings => Repo<ArchiveMigrationMapping>();
    public IRepository<ArchiveAiJob> ArchiveAiJobs => Repo<ArchiveAiJob>();
    public IRepository<ArchiveAiSuggestion> ArchiveAiSuggestions => Repo<ArchiveAiSuggestion>();

    /// <summary>
    /// Made once per unit on first access and bound to the same context.
    /// </summary>
    public IHelperDesktopImportStore HelperDesktopImports
        => _helperDesktopImports ??= new HelperDesktopImportStore(_context);

    public async Task<UserSession?> ValidateAndTouchUserSessionAsync(Guid sessionId, Guid userId, TimeSpan idleLifetime, CancellationToken cancellationToken = default)
    {
        // The time is read once so that the checks and the written values agree.
        var now = _clock.UtcNow;
        // The session is loaded tracked. A deleted or revoked session, or one belonging to another
        // user, gives null.
        var session = await _context.UserSessions.FirstOrDefaultAsync(
            s => s.Id == sessionId && s.UserId == userId && !s.IsDeleted && s.RevokedAtUtc == null,
            cancellationToken);
        // Idle check: with an idle lifetime of 30 minutes, a session last seen 31 minutes ago is
        // rejected, and one seen exactly 30 minutes ago passes.
        if (session is null || now - session.LastSeenAtUtc > idleLifetime)
            return null;
        // A default AbsoluteExpiresAtUtc means there is no absolute limit; otherwise the session
        // ends at that instant.
        if (session.AbsoluteExpiresAtUtc != default && session.AbsoluteExpiresAtUtc <= now)
            return null;

        // The new idle expiry never passes the absolute one. If now plus the idle lifetime lands
        // 10 minutes after AbsoluteExpiresAtUtc, the absolute value is used.
        var idleExpiresAt = now + idleLifetime;
        if (session.AbsoluteExpiresAtUtc != default && idleExpiresAt > session.AbsoluteExpiresAtUtc)
            idleExpiresAt = session.AbsoluteExpiresAtUtc;

        // The touch is written at once and on its own, so other pending changes of the unit are
        // not saved with it and concurrent touches of one session do not conflict.
        var touched = await _context.UserSessions
            .Where(s => s.Id == sessionId && s.UserId == userId && s.RevokedAtUtc == null)
            .ExecuteUpdateAsync(u => u
                .SetProperty(s => s.LastSeenAtUtc, now)
                .SetProperty(s => s.IdleExpiresAtUtc, idleExpiresAt), cancellationToken);
        // Zero rows means the session was revoked, or is no longer present, between the read and
        // the update, so it is treated as invalid.
        if (touched == 0)
            return null;

        // The tracked copy takes the written values as its stored ones, so no save repeats them.
        var entry = _context.Entry(session);
        // Setting both the current and the original value and clearing IsModified makes the entity
        // look freshly loaded with the new times. The returned session shows them, and
        // SaveChangesAsync finds nothing to write for these two properties.
        foreach (var (property, value) in new[] { (entry.Property(s => s.LastSeenAtUtc), now), (entry.Property(s => s.IdleExpiresAtUtc), idleExpiresAt) })
        {
            property.CurrentValue = value;
            property.OriginalValue = value;
            property.IsModified = false;
        }
        return session;
    }

    /// <summary>
    /// Writes every mark made through any repository or the import store. Inside an open
    /// transaction the write is part of it, and a rollback undoes it.
    /// </summary>
    public Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
        => _context.SaveChangesAsync(cancellationToken);

    public Task BeginTransactionAsync() => BeginAsync(null);

    /// <summary>
    /// An isolation level takes effect only on the outermost Begin; a nested call joins the open
    /// transaction whatever level it names.
    /// </summary>
    public Task BeginTransactionAsync(IsolationLevel isolationLevel) => BeginAsync(isolationLevel);

    private async Task BeginAsync(IsolationLevel? isolationLevel)
    {
        // With a transaction open, only the depth grows. So begin, begin, commit, commit opens one
        // transaction and commits it at the second commit.
        if (_transaction is not null)
        {
            _transactionDepth++;
            return;
        }

        // A new outermost transaction starts at depth 1 with no doom left over from an earlier
        // one.
        _transaction = isolationLevel is { } level
            ? await _context.Database.BeginTransactionAsync(level)
            : await _context.Database.BeginTransactionAsync();
        _transactionDepth = 1;
        _rollbackOnly = false;
    }

    public async Task CommitAsync()
    {
        // Unlike RollbackAsync, a commit with no open transaction is an error.
        if (_transaction is null)
            throw new InvalidOperationException("No transaction is open on this unit of work.");
        // An inner commit only lowers the level; nothing is committed to the store until the depth
        // reaches 0.
        if (--_transactionDepth > 0)
            return;

        // At depth 0 with the flag set, the store is rolled back and tracked changes are cleared
        // before the exception, so the caller sees a failure and nothing is written.
        if (_rollbackOnly)
        {
            await RollbackOutermostAsync();
            throw new InvalidOperationException("An inner step rolled the transaction back, so it cannot be committed.");
        }

        // A failed commit also rolls back and clears the tracker before the original exception is
        // rethrown, leaving the unit ready for a new transaction.
        try
        {
            await _transaction.CommitAsync();
        }
        catch
        {
            await RollbackOutermostAsync();
            throw;
        }
        // After a successful commit the tracked entities stay as they are; only the transaction is
        // released.
        await EndTransactionAsync();
    }

    public async Task RollbackAsync()
    {
        // A rollback with nothing open does nothing, so a caller may call it without checking
        // whether a Begin happened.
        if (_transaction is null)
            return;
        // An inner rollback cannot undo part of a shared transaction, so it only marks the
        // transaction doomed and lowers the depth.
        if (--_transactionDepth > 0)
        {
            _rollbackOnly = true;
            return;
        }
        await RollbackOutermostAsync();
    }

    /// <summary>
    /// Rolls the store back and forgets the tracked changes, so a later save cannot write what the
    /// rollback undid.
    /// </summary>
    private async Task RollbackOutermostAsync()
    {
        // The finally block runs even if RollbackAsync throws, so the unit never keeps a dead
        // transaction or a stale depth. Clearing the tracker detaches every entity, so an entity
        // read before the rollback and passed to Update afterwards takes MarkUpdated's detached
        // path and is attached with its graph.
        try
        {
            await _transaction!.RollbackAsync();
        }
        finally
        {
            await EndTransactionAsync();
            _context.ChangeTracker.Clear();
        }
    }

    /// <summary>
    /// Resets all three transaction fields together, leaving the unit as if no transaction had
    /// begun.
    /// </summary>
    private async Task EndTransactionAsync()
    {
        if (_transaction is not null)
            await _transaction.DisposeAsync();
        _transaction = null;
        _transactionDepth = 0;
        _rollbackOnly = false;
    }

    /// <summary>
    /// Disposes synchronously: an open transaction is released without a commit, and then the
    /// context, so no repository or store of this unit can be used afterwards.
    /// </summary>
    public void Dispose()
    {
        _transaction?.Dispose();
        _transaction = null;
        _transactionDepth = 0;
        _context.Dispose();
    }
}
