using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Audit row for a single workflow step taken on a document, with optional target user and
/// position.
/// </summary>
public class DocumentWorkflowAction : BaseEntity
{
    public Guid DocumentId { get; set; }
    public Guid UserId { get; set; }
    public Guid? UserPositionId { get; set; }
    public DocumentWorkflowActionType ActionType { get; set; }
    /// <summary>
    /// Set only when the action concerns a specific signatory entry.
    /// </summary>
    public Guid? SignatoryId { get; set; }
    public Guid? TargetUserId { get; set; }
    public Guid? TargetUserPositionId { get; set; }
    public string? Note { get; set; }

    // Vekalet — "X adina Y islemi yapti" denetim izi. Vekillik devreye girince
    // gercek aktoru ActedBy* alanlarinda tutariz, User* ise vekalet veren kisi olarak kalir.
    public Guid? ActedByUserId { get; set; }
    /// <summary>
    /// These fields are stored as text so the audit trail keeps the actor's details even if the
    /// user record changes.
    /// </summary>
    public string? ActedByFullName { get; set; }
    public string? ActedByTitle { get; set; }
    public string? ActedByDepartment { get; set; }
    public string? ActedByPosition { get; set; }

    public Document Document { get; set; } = null!;
    public User User { get; set; } = null!;
    public User? TargetUser { get; set; }
    public DocumentSignatory? Signatory { get; set; }
    public User? ActedByUser { get; set; }
    public UserPosition? UserPosition { get; set; }
    public UserPosition? TargetUserPosition { get; set; }
}
