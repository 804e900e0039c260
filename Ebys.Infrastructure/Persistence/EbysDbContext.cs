using System.Security.Cryptography;
using System.Text;
using Ebys.Application.Authorization;
using Ebys.Domain.Entities;
using Ebys.Domain.Entities.Archive;
using Microsoft.EntityFrameworkCore;

namespace Ebys.Infrastructure.Persistence;

/// <summary>
/// The EF Core context on SQLite: one set for every store the unit of work exposes. The schema is
/// made by Database.EnsureCreated(); mapping is by convention except where noted below.
/// </summary>
public class EbysDbContext : DbContext
{
    public EbysDbContext(DbContextOptions<EbysDbContext> options) : base(options)
    {
    }

    /// <summary>
    /// By EF convention each set's property name is its table name. Since the schema comes from
    /// EnsureCreated, with no migrations, renaming a set gives new databases a new table and leaves
    /// an existing database with the old one.
    /// </summary>
    public DbSet<User> Users => Set<User>();
    public DbSet<Role> Roles => Set<Role>();
    public DbSet<UserRole> UserRoles => Set<UserRole>();
    public DbSet<Permission> Permissions => Set<Permission>();
    public DbSet<RolePermission> RolePermissions => Set<RolePermission>();
    public DbSet<Department> Departments => Set<Department>();
    public DbSet<Title> Titles => Set<Title>();
    public DbSet<Position> Positions => Set<Position>();
    public DbSet<OrganizationPosition> OrganizationPositions => Set<OrganizationPosition>();
    public DbSet<UserPosition> UserPositions => Set<UserPosition>();
    public DbSet<UserPositionRole> UserPositionRoles => Set<UserPositionRole>();
    public DbSet<UserPositionSdpCode> UserPositionSdpCodes => Set<UserPositionSdpCode>();
    public DbSet<UserPositionLetterhead> UserPositionLetterheads => Set<UserPositionLetterhead>();
    public DbSet<UserPositionArchiveLocation> UserPositionArchiveLocations => Set<UserPositionArchiveLocation>();
    /// <summary>
    /// Singular name, so the table is named UserPositionStatusHistory as written.
    /// </summary>
    public DbSet<UserPositionStatusHistory> UserPositionStatusHistory => Set<UserPositionStatusHistory>();
    public DbSet<Document> Documents => Set<Document>();
    public DbSet<DocumentFolder> DocumentFolders => Set<DocumentFolder>();
    public DbSet<ArchiveLocation> ArchiveLocations => Set<ArchiveLocation>();
    public DbSet<DocumentSavedSearch> DocumentSavedSearches => Set<DocumentSavedSearch>();
    public DbSet<DocumentFollower> DocumentFollowers => Set<DocumentFollower>();
    public DbSet<DocumentAccessLog> DocumentAccessLogs => Set<DocumentAccessLog>();
    public DbSet<DocumentOcrJob> DocumentOcrJobs => Set<DocumentOcrJob>();
    public DbSet<DocumentLock> DocumentLocks => Set<DocumentLock>();
    public DbSet<DocumentSearchIndex> DocumentSearchIndices => Set<DocumentSearchIndex>();
    public DbSet<DynamicSchema> DynamicSchemas => Set<DynamicSchema>();
    public DbSet<DynamicSchemaField> DynamicSchemaFields => Set<DynamicSchemaField>();
    public DbSet<DocumentMetadataValue> DocumentMetadataValues => Set<DocumentMetadataValue>();
    public DbSet<DocumentAttachment> DocumentAttachments => Set<DocumentAttachment>();
    public DbSet<DocumentVersion> DocumentVersions => Set<DocumentVersion>();
    public DbSet<DocumentArtifact> DocumentArtifacts => Set<DocumentArtifact>();
    public DbSet<DocumentDeadlineNotification> DocumentDeadlineNotifications => Set<DocumentDeadlineNotification>();
    public DbSet<DocumentSignatory> DocumentSignatories => Set<DocumentSignatory>();
    public DbSet<DocumentRoute> DocumentRoutes => Set<DocumentRoute>();
    public DbSet<DocumentWorkflowAction> DocumentWorkflowActions => Set<DocumentWorkflowAction>();
    public DbSet<DocumentDispatchSchedule> DocumentDispatchSchedules => Set<DocumentDispatchSchedule>();
    public DbSet<DocumentSignature> DocumentSignatures => Set<DocumentSignature>();
    public DbSet<DocumentInterest> DocumentInterests => Set<DocumentInterest>();
    public DbSet<InterestAttachment> InterestAttachments => Set<InterestAttachment>();
    public DbSet<DocumentDistribution> DocumentDistributions => Set<DocumentDistribution>();
    public DbSet<DocumentCreatePreviewState> DocumentCreatePreviewStates => Set<DocumentCreatePreviewState>();
    public DbSet<Letterhead> Letterheads => Set<Letterhead>();
    public DbSet<Notification> Notifications => Set<Notification>();
    public DbSet<ExternalRecipient> ExternalRecipients => Set<ExternalRecipient>();
    public DbSet<ExternalRecipientHeadingLine> ExternalRecipientHeadingLines => Set<ExternalRecipientHeadingLine>();
    public DbSet<SdpCode> SdpCodes => Set<SdpCode>();
    public DbSet<DocumentComposePreset> DocumentComposePresets => Set<DocumentComposePreset>();
    public DbSet<DocumentComposePresetDistributionItem> DocumentComposePresetDistributionItems => Set<DocumentComposePresetDistributionItem>();
    public DbSet<DistributionPlanPreset> DistributionPlanPresets => Set<DistributionPlanPreset>();
    public DbSet<DistributionPlanPresetItem> DistributionPlanPresetItems => Set<DistributionPlanPresetItem>();
    public DbSet<ApprovalFlowPreset> ApprovalFlowPresets => Set<ApprovalFlowPreset>();
    public DbSet<ApprovalFlowPresetItem> ApprovalFlowPresetItems => Set<ApprovalFlowPresetItem>();
    public DbSet<WorkflowDefinition> WorkflowDefinitions => Set<WorkflowDefinition>();
    public DbSet<WorkflowDefinitionStep> WorkflowDefinitionSteps => Set<WorkflowDefinitionStep>();
    public DbSet<WorkflowDefinitionBinding> WorkflowDefinitionBindings => Set<WorkflowDefinitionBinding>();
    public DbSet<ContentTemplate> ContentTemplates => Set<ContentTemplate>();
    public DbSet<FormTemplate> FormTemplates => Set<FormTemplate>();
    public DbSet<FormTemplateVersion> FormTemplateVersions => Set<FormTemplateVersion>();
    public DbSet<FormTemplateAccessGrant> FormTemplateAccessGrants => Set<FormTemplateAccessGrant>();
    public DbSet<FormTemplateField> FormTemplateFields => Set<FormTemplateField>();
    public DbSet<FormTemplateFieldOption> FormTemplateFieldOptions => Set<FormTemplateFieldOption>();
    public DbSet<FormSubmission> FormSubmissions => Set<FormSubmission>();
    public DbSet<SystemSetting> SystemSettings => Set<SystemSetting>();
    public DbSet<UserProxy> UserProxies => Set<UserProxy>();
    public DbSet<OutgoingDelivery> OutgoingDeliveries => Set<OutgoingDelivery>();
    public DbSet<AutomationRule> AutomationRules => Set<AutomationRule>();
    public DbSet<AutomationRuleCondition> AutomationRuleConditions => Set<AutomationRuleCondition>();
    public DbSet<AutomationRuleAction> AutomationRuleActions => Set<AutomationRuleAction>();
    public DbSet<AutomationExecutionLog> AutomationExecutionLogs => Set<AutomationExecutionLog>();
    public DbSet<CalendarEntry> CalendarEntries => Set<CalendarEntry>();
    public DbSet<QuickNote> QuickNotes => Set<QuickNote>();
    public DbSet<WorkTask> WorkTasks => Set<WorkTask>();
    public DbSet<WorkTaskAssignment> WorkTaskAssignments => Set<WorkTaskAssignment>();
    public DbSet<InternalMessage> InternalMessages => Set<InternalMessage>();
    public DbSet<InternalMessageRecipient> InternalMessageRecipients => Set<InternalMessageRecipient>();
    public DbSet<InternalConversation> InternalConversations => Set<InternalConversation>();
    public DbSet<InternalConversationParticipant> InternalConversationParticipants => Set<InternalConversationParticipant>();
    public DbSet<CollaborationAttachment> CollaborationAttachments => Set<CollaborationAttachment>();
    public DbSet<UserFeedback> UserFeedbacks => Set<UserFeedback>();
    public DbSet<AuditEvent> AuditEvents => Set<AuditEvent>();
    public DbSet<LoginSecurityState> LoginSecurityStates => Set<LoginSecurityState>();
    public DbSet<UserAccessRule> UserAccessRules => Set<UserAccessRule>();
    public DbSet<HelpArticle> HelpArticles => Set<HelpArticle>();
    public DbSet<KepConfiguration> KepConfigurations => Set<KepConfiguration>();
    public DbSet<KepUserAuthorization> KepUserAuthorizations => Set<KepUserAuthorization>();
    public DbSet<KepIncomingRouteTarget> KepIncomingRouteTargets => Set<KepIncomingRouteTarget>();
    public DbSet<KepMessage> KepMessages => Set<KepMessage>();
    public DbSet<KepMessageArtifact> KepMessageArtifacts => Set<KepMessageArtifact>();
    public DbSet<MobileSignatureTransaction> MobileSignatureTransactions => Set<MobileSignatureTransaction>();
    public DbSet<UserSession> UserSessions => Set<UserSession>();
    public DbSet<RefreshToken> RefreshTokens => Set<RefreshToken>();
    public DbSet<MobileDeviceInstallation> MobileDeviceInstallations => Set<MobileDeviceInstallation>();
    public DbSet<ApiIdempotencyRecord> ApiIdempotencyRecords => Set<ApiIdempotencyRecord>();
    /// <summary>
    /// Singular name, so the table is named NotificationOutbox as written.
    /// </summary>
    public DbSet<NotificationOutbox> NotificationOutbox => Set<NotificationOutbox>();
    public DbSet<HelperDesktopSession> HelperDesktopSessions => Set<HelperDesktopSession>();
    public DbSet<HelperPairingRequest> HelperPairingRequests => Set<HelperPairingRequest>();
    public DbSet<DesktopNotificationOutbox> DesktopNotificationOutbox => Set<DesktopNotificationOutbox>();
    public DbSet<PreparedSignaturePackage> PreparedSignaturePackages => Set<PreparedSignaturePackage>();
    public DbSet<DatabaseBackupOperation> DatabaseBackupOperations => Set<DatabaseBackupOperation>();
    public DbSet<ArchiveFolderGroup> ArchiveFolderGroups => Set<ArchiveFolderGroup>();
    public DbSet<ArchiveFolder> ArchiveFolders => Set<ArchiveFolder>();
    public DbSet<ArchiveDocumentType> ArchiveDocumentTypes => Set<ArchiveDocumentType>();
    public DbSet<ArchiveDocument> ArchiveDocuments => Set<ArchiveDocument>();
    public DbSet<ArchiveDocumentEbysLink> ArchiveDocumentEbysLinks => Set<ArchiveDocumentEbysLink>();
    public DbSet<StoredFileObject> StoredFileObjects => Set<StoredFileObject>();
    public DbSet<ArchiveDocumentFile> ArchiveDocumentFiles => Set<ArchiveDocumentFile>();
    public DbSet<ArchiveDocumentVersion> ArchiveDocumentVersions => Set<ArchiveDocumentVersion>();
    public DbSet<ArchiveFolderMetadataValue> ArchiveFolderMetadataValues => Set<ArchiveFolderMetadataValue>();
    public DbSet<ArchiveDocumentMetadataValue> ArchiveDocumentMetadataValues => Set<ArchiveDocumentMetadataValue>();
    public DbSet<ArchiveFolderGroupMetadataField> ArchiveFolderGroupMetadataFields => Set<ArchiveFolderGroupMetadataField>();
    public DbSet<ArchiveDocumentTypeMetadataField> ArchiveDocumentTypeMetadataFields => Set<ArchiveDocumentTypeMetadataField>();
    public DbSet<ArchiveAccessGrant> ArchiveAccessGrants => Set<ArchiveAccessGrant>();
    public DbSet<ArchiveSecurityClassification> ArchiveSecurityClassifications => Set<ArchiveSecurityClassification>();
    public DbSet<ArchiveTag> ArchiveTags => Set<ArchiveTag>();
    public DbSet<ArchiveDocumentTag> ArchiveDocumentTags => Set<ArchiveDocumentTag>();
    public DbSet<ArchiveFolderTag> ArchiveFolderTags => Set<ArchiveFolderTag>();
    public DbSet<ArchiveFavorite> ArchiveFavorites => Set<ArchiveFavorite>();
    public DbSet<ArchiveRecentItem> ArchiveRecentItems => Set<ArchiveRecentItem>();
    public DbSet<ArchiveRelationType> ArchiveRelationTypes => Set<ArchiveRelationType>();
    public DbSet<ArchiveRelation> ArchiveRelations => Set<ArchiveRelation>();
    public DbSet<ArchiveFolderTemplate> ArchiveFolderTemplates => Set<ArchiveFolderTemplate>();
    public DbSet<ArchiveFolderTemplateNode> ArchiveFolderTemplateNodes => Set<ArchiveFolderTemplateNode>();
    public DbSet<ArchiveBulkJob> ArchiveBulkJobs => Set<ArchiveBulkJob>();
    public DbSet<ArchiveBulkJobItem> ArchiveBulkJobItems => Set<ArchiveBulkJobItem>();
    public DbSet<ArchiveOcrJob> ArchiveOcrJobs => Set<ArchiveOcrJob>();
    public DbSet<ArchiveOcrPageResult> ArchiveOcrPageResults => Set<ArchiveOcrPageResult>();
    public DbSet<ArchiveIndexOutbox> ArchiveIndexOutbox => Set<ArchiveIndexOutbox>();
    public DbSet<ArchiveRetentionPolicy> ArchiveRetentionPolicies => Set<ArchiveRetentionPolicy>();
    public DbSet<ArchiveRetentionAction> ArchiveRetentionActions => Set<ArchiveRetentionAction>();
    public DbSet<ArchiveLegalHold> ArchiveLegalHolds => Set<ArchiveLegalHold>();
    public DbSet<ArchiveDestructionRequest> ArchiveDestructionRequests => Set<ArchiveDestructionRequest>();
    public DbSet<ArchiveDestructionApproval> ArchiveDestructionApprovals => Set<ArchiveDestructionApproval>();
    public DbSet<ArchiveMigrationMapping> ArchiveMigrationMappings => Set<ArchiveMigrationMapping>();
    public DbSet<ArchiveAiJob> ArchiveAiJobs => Set<ArchiveAiJob>();
    public DbSet<ArchiveAiSuggestion> ArchiveAiSuggestions => Set<ArchiveAiSuggestion>();
    public DbSet<HelperDesktopImportBatch> HelperDesktopImportBatches => Set<HelperDesktopImportBatch>();
    public DbSet<HelperDesktopImportFile> HelperDesktopImportFiles => Set<HelperDesktopImportFile>();
    public DbSet<DocumentNumberCounter> DocumentNumberCounters => Set<DocumentNumberCounter>();

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Base configuration runs first so the settings below override it.
        base.OnModelCreating(modelBuilder);

        // Only types already in the model are visited, which means every set above plus whatever
        // conventions reached through navigations.
        foreach (var entityType in modelBuilder.Model.GetEntityTypes().Where(t => typeof(BaseEntity).IsAssignableFrom(t.ClrType)))
        {
            var entity = modelBuilder.Entity(entityType.ClrType);
            // Ids are given at construction (BaseEntity), so EF must not read a set Id as "already
            // stored": new entities reached through a navigation are then inserted, not updated.
            entity.Property(nameof(BaseEntity.Id)).ValueGeneratedNever();
            // SQLite has no rowversion type; the column is a token that SaveChanges renews.
            if (entityType.ClrType.GetProperty(RowVersionName)?.PropertyType == typeof(byte[]))
                entity.Property(RowVersionName).IsConcurrencyToken();
        }

        // Only the relationships EF cannot pair by itself, because two or more navigations join the
        // same two types; the rest is by convention.
        modelBuilder.Entity<User>(b =>
        {
            // Self-reference: a user's manager is another user, and Subordinates is its inverse.
            b.HasOne(x => x.Manager).WithMany(x => x.Subordinates).HasForeignKey(x => x.ManagerId);
            // Must be explicit because Department also links to User through ManagerUser below,
            // and EF cannot choose between the two pairs.
            b.HasOne(x => x.Department).WithMany(x => x.Users).HasForeignKey(x => x.DepartmentId);
        });

        modelBuilder.Entity<Department>(b =>
        {
            // Self-reference for the department tree.
            b.HasOne(x => x.ParentDepartment).WithMany(x => x.SubDepartments).HasForeignKey(x => x.ParentDepartmentId);
            // Distinct from User.Department and Department.Users, which are paired above.
            b.HasOne(x => x.ManagerUser).WithMany(x => x.ManagedDepartments).HasForeignKey(x => x.ManagerUserId);
            // No inverse collection; this is a one-way link to the managing position.
            b.HasOne(x => x.ManagerOrganizationPosition).WithMany().HasForeignKey(x => x.ManagerOrganizationPositionId);
        });

        modelBuilder.Entity<OrganizationPosition>(b =>
        {
            b.HasOne(x => x.Department).WithMany(x => x.OrganizationPositions).HasForeignKey(x => x.DepartmentId);
            // Self-reference for the position hierarchy.
            b.HasOne(x => x.ManagerOrganizationPosition).WithMany(x => x.SubordinatePositions).HasForeignKey(x => x.ManagerOrganizationPositionId);
        });

        modelBuilder.Entity<UserProxy>(b =>
        {
            // The pairing is fixed here; swapping a WithMany would change which collection each
            // foreign key fills.
            b.HasOne(x => x.DelegatorUser).WithMany(x => x.ProxiesAsDelegate).HasForeignKey(x => x.DelegatorUserId);
            b.HasOne(x => x.DelegateeUser).WithMany(x => x.ProxiesAsProxy).HasForeignKey(x => x.DelegateeUserId);
        });

        modelBuilder.Entity<DocumentWorkflowAction>(b =>
        {
            // Three user links on one action. The first two pair with User's collections;
            // ActedByUser has no inverse.
            b.HasOne(x => x.User).WithMany(x => x.WorkflowActions).HasForeignKey(x => x.UserId);
            b.HasOne(x => x.TargetUser).WithMany(x => x.ForwardedWorkflowActions).HasForeignKey(x => x.TargetUserId);
            b.HasOne(x => x.ActedByUser).WithMany().HasForeignKey(x => x.ActedByUserId);
        });

        modelBuilder.Entity<DocumentSignatory>(b =>
        {
            // ActedByUser is a second, one-way link to User beside the signatory's own user.
            b.HasOne(x => x.User).WithMany(x => x.DocumentSignatories).HasForeignKey(x => x.UserId);
            b.HasOne(x => x.ActedByUser).WithMany().HasForeignKey(x => x.ActedByUserId);
        });

        modelBuilder.Entity<UserFeedback>(b =>
        {
            b.HasOne(x => x.User).WithMany(x => x.FeedbackItems).HasForeignKey(x => x.UserId);
            b.HasOne(x => x.ResolvedByUser).WithMany().HasForeignKey(x => x.ResolvedByUserId);
        });

        modelBuilder.Entity<DocumentInterest>(b =>
        {
            // RelatedDocument is a second link to Document with no inverse, so it does not appear
            // in Interests.
            b.HasOne(x => x.Document).WithMany(x => x.Interests).HasForeignKey(x => x.DocumentId);
            b.HasOne(x => x.RelatedDocument).WithMany().HasForeignKey(x => x.RelatedDocumentId);
        });

        modelBuilder.Entity<InterestAttachment>(b =>
        {
            // RelatedDocument is a second link to Document with no inverse, so it does not appear
            // in InterestAttachments.
            b.HasOne(x => x.Document).WithMany(x => x.InterestAttachments).HasForeignKey(x => x.DocumentId);
            b.HasOne(x => x.RelatedDocument).WithMany().HasForeignKey(x => x.RelatedDocumentId);
        });

        // Two separate many-to-one links that EF would otherwise pair as one one-to-one.
        modelBuilder.Entity<Document>()
            .HasOne(x => x.OwnerUserPosition).WithMany().HasForeignKey(x => x.OwnerUserPositionId);
        modelBuilder.Entity<UserPosition>()
            .HasOne(x => x.ApprovalDocument).WithMany().HasForeignKey(x => x.ApprovalDocumentId);

        // The key of the wet-signature user does not follow the <Navigation>Id naming.
        modelBuilder.Entity<Document>()
            .HasOne(x => x.WetSignatureCompletedByUser).WithMany().HasForeignKey(x => x.WetSignatureCompletedBy);

        // The grantable permissions of PermissionCatalog.All are part of the schema, so a new
        // database can give them to roles. Ids come from SystemName, so they stay the same in
        // every database.
        modelBuilder.Entity<Permission>().HasData(PermissionCatalog.All.Select(x => new Permission
        {
            Id = new Guid(MD5.HashData(Encoding.UTF8.GetBytes(x.SystemName))),
            CreatedDate = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc),
            CreatedBy = "system",
            Name = x.Name,
            SystemName = x.SystemName,
            Description = x.Description,
            GroupKey = x.GroupKey,
            GroupName = x.GroupName,
            SortOrder = x.SortOrder,
            IsSystem = true
        }));

        // One counter per year and prefix: the number service's upsert relies on this key.
        modelBuilder.Entity<DocumentNumberCounter>()
            .HasIndex(x => new { x.Year, x.Prefix }).IsUnique();
    }

    /// <summary>
    /// The parameterless SaveChanges calls this overload, so every synchronous save renews row
    /// versions.
    /// </summary>
    public override int SaveChanges(bool acceptAllChangesOnSuccess)
    {
        RenewRowVersions();
        return base.SaveChanges(acceptAllChangesOnSuccess);
    }

    /// <summary>
    /// SaveChangesAsync(CancellationToken) calls this overload, so every asynchronous save renews
    /// row versions.
    /// </summary>
    public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
    {
        RenewRowVersions();
        return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
    }

    /// <summary>
    /// Must match the property name on entities; the model loop and RenewRowVersions both look it
    /// up by this name.
    /// </summary>
    private const string RowVersionName = "RowVersion";

    /// <summary>
    /// Gives every added or changed row a new RowVersion, so a writer holding the old value fails
    /// with DbUpdateConcurrencyException instead of overwriting the change.
    /// </summary>
    private void RenewRowVersions()
    {
        // Entries() runs change detection first, so entities edited without calling Update are
        // already Modified here.
        foreach (var entry in ChangeTracker.Entries())
        {
            if (entry.State is not (EntityState.Added or EntityState.Modified))
                continue;
            var property = entry.Metadata.FindProperty(RowVersionName);
            // Same test as in OnModelCreating, so only types whose RowVersion was made a token get
            // a new value.
            if (property is { IsConcurrencyToken: true } && property.ClrType == typeof(byte[]))
                entry.Property(RowVersionName).CurrentValue = Guid.NewGuid().ToByteArray();
        }
    }
}
