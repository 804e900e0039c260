namespace Ebys.Domain.Entities;

/// <summary>
/// Vekâlet kaydı.
/// Web KxUserProxy + Mobile UserProxy birleştirilmiş.
/// InboxAccessType sayesinde tüm gelen kutusu yetkisi de kapsanıyor.
/// </summary>
public class UserProxy : BaseEntity
{
    /// <summary>
    /// Delegator hands authority to delegatee between StartDate and EndDate.
    /// </summary>
    public Guid DelegatorUserId { get; set; }
    public Guid DelegateeUserId { get; set; }
    /// <summary>
    /// When set, the proxy is limited to this one position assignment of the delegator.
    /// </summary>
    public Guid? DelegatedUserPositionId { get; set; }

    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }

    public InboxAccessType InboxAccessType { get; set; }

    public Guid? ApprovalDocumentId { get; set; }
    /// <summary>
    /// Approval is a flag; ApprovalDocumentId optionally links the supporting document.
    /// </summary>
    public bool IsApproved { get; set; }
    public string Reason { get; set; } = string.Empty;
    public Guid? ApprovedByUserId { get; set; }
    public DateTime? ApprovalDate { get; set; }
    /// <summary>
    /// Cleared to deactivate a proxy; only active, approved proxies take effect.
    /// </summary>
    public bool IsActive { get; set; } = true;
    public bool IsSystemProxy { get; set; }

    /// <summary>
    /// Other names for existing members; read-only, so they are not stored twice.
    /// </summary>
    public Guid? DelegatorPositionId => DelegatedUserPositionId;

    public User DelegatorUser { get; set; } = null!;
    public User DelegateeUser { get; set; } = null!;
    public UserPosition? DelegatedUserPosition { get; set; }
    public Document? ApprovalDocument { get; set; }
}
