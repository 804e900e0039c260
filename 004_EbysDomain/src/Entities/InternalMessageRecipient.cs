/*
 * Stores one recipient user of a message, the source that added them (User by default, or a role
 * or department), and the time they read it. A null ReadAt records no read time.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class InternalMessageRecipient : BaseEntity
{
    public Guid InternalMessageId { get; set; }
    public Guid RecipientUserId { get; set; }
    public CollaborationTargetType SourceType { get; set; } = CollaborationTargetType.User;
    public Guid? SourceRoleId { get; set; }
    public Guid? SourceDepartmentId { get; set; }
    public DateTime? ReadAt { get; set; }

    public InternalMessage InternalMessage { get; set; } = null!;
    public User RecipientUser { get; set; } = null!;
    public Role? SourceRole { get; set; }
    public Department? SourceDepartment { get; set; }
}
