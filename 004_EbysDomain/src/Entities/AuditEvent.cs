/*
 * Records one audited action on a target type and optional id, with nullable actor and position
 * ids and text snapshots of the position, title and department held at that time.
 */
namespace Ebys.Domain.Entities;

public class AuditEvent : BaseEntity
{
    public Guid? UserId { get; set; }
    public Guid? UserPositionId { get; set; }
    public Guid? OrganizationPositionId { get; set; }
    public Guid? RealUserId { get; set; }
    public Guid? ProxyId { get; set; }
    public string? PositionSnapshot { get; set; }
    public string? TitleSnapshot { get; set; }
    public string? DepartmentSnapshot { get; set; }
    public string? ContextStamp { get; set; }
    public string Action { get; set; } = string.Empty;
    public string TargetType { get; set; } = string.Empty;
    public Guid? TargetId { get; set; }
    public string Result { get; set; } = "Success";
    public string EventType { get; set; } = "UserAction";
    /// <summary>
    /// The default is set when the object is constructed, so a caller that never assigns it records
    /// construction time.
    /// </summary>
    public DateTime OccurredAtUtc { get; set; } = DateTime.UtcNow;
    public string? CorrelationId { get; set; }
    public string? IpAddress { get; set; }
    public string? Description { get; set; }
    public string? DetailsJson { get; set; }

    // Navigation
    public User? User { get; set; }
    public UserPosition? UserPosition { get; set; }
}
