namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

/// <summary>
/// One signer on a document, with a signatory type, an order that defaults to 0, and a status that
/// starts Pending. It records who is asked to sign and who actually acted.
/// </summary>
public class DocumentSignatory : BaseEntity
{
    public Guid DocumentId { get; set; }
    public Guid UserId { get; set; }
    /// <summary>
    /// The assigned user is required, while the target user position and organization position are
    /// optional.
    /// </summary>
    public Guid? TargetUserPositionId { get; set; }
    public Guid? TargetOrganizationPositionId { get; set; }
    public SignatoryType SignatoryType { get; set; }
    public SignatoryStatus Status { get; set; } = SignatoryStatus.Pending;
    public int Order { get; set; }
    public string? Note { get; set; }
    public string? RejectionReason { get; set; }
    public DateTime? ActionDate { get; set; }
    /// <summary>
    /// Who acted and when are kept apart from UserId, so the acting user can differ from the
    /// assigned one. Name, title and department are stored as plain text.
    /// </summary>
    public Guid? ActedByUserId { get; set; }
    public Guid? ActedByUserPositionId { get; set; }
    public string? ActedByFullName { get; set; }
    public string? ActedByTitle { get; set; }
    public string? ActedByDepartment { get; set; }
    /// <summary>
    /// Target position, title and department are also kept as plain strings beside the target ids,
    /// without foreign keys.
    /// </summary>
    public string? TargetPositionSnapshot { get; set; }
    public string? TargetTitleSnapshot { get; set; }
    public string? TargetDepartmentSnapshot { get; set; }

    // Navigation
    public Document Document { get; set; } = null!;
    public User User { get; set; } = null!;
    public User? ActedByUser { get; set; }
    public UserPosition? TargetUserPosition { get; set; }
    public OrganizationPosition? TargetOrganizationPosition { get; set; }
    public UserPosition? ActedByUserPosition { get; set; }
}
