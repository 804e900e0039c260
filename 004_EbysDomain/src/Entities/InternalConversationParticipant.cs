/*
 * Links a user to a conversation and records the source of that link: User by default, with
 * optional role and department ids.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class InternalConversationParticipant : BaseEntity
{
    public Guid InternalConversationId { get; set; }
    public Guid UserId { get; set; }
    public CollaborationTargetType SourceType { get; set; } = CollaborationTargetType.User;
    public Guid? SourceRoleId { get; set; }
    public Guid? SourceDepartmentId { get; set; }

    public InternalConversation InternalConversation { get; set; } = null!;
    public User User { get; set; } = null!;
}
