/*
 * One routing step that sends a document to a target user. It has a route type that defaults to
 * Geregi and a status that starts Pending.
 */
namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

public class DocumentRoute : BaseEntity
{
    public Guid DocumentId { get; set; }
    public DocumentRouteType RouteType { get; set; } = DocumentRouteType.Geregi;
    public DocumentRouteStatus Status { get; set; } = DocumentRouteStatus.Pending;
    /// <summary>
    /// The target user is required. Target user position, organization position and department are
    /// optional additions.
    /// </summary>
    public Guid TargetUserId { get; set; }
    public Guid? TargetUserPositionId { get; set; }
    public Guid? TargetOrganizationPositionId { get; set; }
    public Guid? TargetDepartmentId { get; set; }
    /// <summary>
    /// ParentRouteId points at another route, so routes can form a tree. A route with a null value
    /// has no parent.
    /// </summary>
    public Guid? ParentRouteId { get; set; }
    public Guid CreatedByUserId { get; set; }
    /// <summary>
    /// The creator is required, while the position the creator acted under is optional.
    /// </summary>
    public Guid? CreatedByUserPositionId { get; set; }
    public DateTime? ActionDate { get; set; }
    public string? Note { get; set; }

    public Document Document { get; set; } = null!;
    public User TargetUser { get; set; } = null!;
    public Department? TargetDepartment { get; set; }
    public DocumentRoute? ParentRoute { get; set; }
    public User CreatedByUser { get; set; } = null!;
    public UserPosition? TargetUserPosition { get; set; }
    public OrganizationPosition? TargetOrganizationPosition { get; set; }
    public UserPosition? CreatedByUserPosition { get; set; }
}
