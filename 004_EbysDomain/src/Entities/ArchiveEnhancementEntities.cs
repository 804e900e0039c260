/*
 * Workflow and task entities. A definition owns ordered steps and scoped bindings. A work task
 * keeps its targets as JSON id lists, while WorkTaskAssignment holds one row per assigned user
 * along with the role or department it came from.
 */
using Ebys.Domain.Entities;
using Ebys.Domain.Entities.Archive;
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class WorkflowDefinition : BaseEntity
{
    public Guid OwnerUserId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public DocumentType? TargetDocumentType { get; set; }
    public bool IsActive { get; set; } = true;
    public bool IsShared { get; set; }
    /// <summary>
    /// Defaults are Purpose GorevAtama, VersionNo 1 and IsActive true, with IsShared and
    /// IsSystemOwned false.
    /// </summary>
    public WorkflowPurpose Purpose { get; set; } = WorkflowPurpose.GorevAtama;
    public bool IsSystemOwned { get; set; }
    public int VersionNo { get; set; } = 1;
    public User? OwnerUser { get; set; }
    public ICollection<WorkflowDefinitionStep> Steps { get; set; } = new List<WorkflowDefinitionStep>();
    public ICollection<WorkflowDefinitionBinding> Bindings { get; set; } = new List<WorkflowDefinitionBinding>();
}

/// <summary>
/// Ties a definition to a purpose and a scope; ScopeId is nullable, Priority defaults to 0, and no
/// rule for choosing between bindings appears here.
/// </summary>
public class WorkflowDefinitionBinding : BaseEntity
{
    public Guid WorkflowDefinitionId { get; set; }
    public WorkflowPurpose Purpose { get; set; }
    public WorkflowBindingScopeType ScopeType { get; set; }
    public Guid? ScopeId { get; set; }
    public int Priority { get; set; }
    public bool IsActive { get; set; } = true;
    public WorkflowDefinition? WorkflowDefinition { get; set; }
}

public class WorkflowDefinitionStep : BaseEntity
{
    public Guid WorkflowDefinitionId { get; set; }
    public Guid? UserId { get; set; }
    /// <summary>
    /// TargetType defaults to DirectUser; UserId, both position ids and RelativeManagerLevel are
    /// nullable, and no check here ties them to TargetType.
    /// </summary>
    public WorkflowStepTargetType TargetType { get; set; } = WorkflowStepTargetType.DirectUser;
    public Guid? TargetUserPositionId { get; set; }
    public Guid? TargetOrganizationPositionId { get; set; }
    public int? RelativeManagerLevel { get; set; }
    public string? StepName { get; set; }
    public string NodeType { get; set; } = "UserAction";
    public SignatoryType SignatoryType { get; set; }
    /// <summary>
    /// Defaults to 0, so steps built without it tie in ordering.
    /// </summary>
    public int Order { get; set; }
    public WorkflowDefinition? WorkflowDefinition { get; set; }
    public User? User { get; set; }
    public UserPosition? TargetUserPosition { get; set; }
    public OrganizationPosition? TargetOrganizationPosition { get; set; }
}

public class WorkTask : BaseEntity
{
    public string Title { get; set; } = string.Empty;
    public string? Description { get; set; }
    public DateTime DueDate { get; set; }
    public WorkTaskStatus Status { get; set; } = WorkTaskStatus.Open;
    /// <summary>
    /// All recurrence fields are nullable, so a task with none of them set carries no recurrence
    /// data.
    /// </summary>
    public int? RecurrenceDays { get; set; }
    public string? RecurrenceType { get; set; }
    public DateTime? NextOccurrenceUtc { get; set; }
    public DateTime? LastGeneratedUtc { get; set; }
    public Guid? RecurrenceSeriesId { get; set; }
    public string? OccurrenceKey { get; set; }
    public Guid CreatedByUserId { get; set; }
    /// <summary>
    /// Target lists are JSON arrays stored as strings defaulting to "[]", so an untouched task
    /// parses to three empty lists.
    /// </summary>
    public string TargetUserIdsJson { get; set; } = "[]";
    public string TargetRoleIdsJson { get; set; } = "[]";
    public string TargetDepartmentIdsJson { get; set; } = "[]";
    public User? CreatedByUser { get; set; }
    public ICollection<WorkTaskAssignment> Assignments { get; set; } = new List<WorkTaskAssignment>();
    public ICollection<CollaborationAttachment> Attachments { get; set; } = new List<CollaborationAttachment>();
}

public class WorkTaskAssignment : BaseEntity
{
    public Guid WorkTaskId { get; set; }
    public Guid AssignedUserId { get; set; }
    /// <summary>
    /// SourceType defaults to User, and SourceRoleId and SourceDepartmentId stay null unless set.
    /// </summary>
    public CollaborationTargetType SourceType { get; set; } = CollaborationTargetType.User;
    public Guid? SourceRoleId { get; set; }
    public Guid? SourceDepartmentId { get; set; }
    public DateTime? CompletedAt { get; set; }
    public WorkTask? WorkTask { get; set; }
    public User? AssignedUser { get; set; }
    public Role? SourceRole { get; set; }
    public Department? SourceDepartment { get; set; }
}
