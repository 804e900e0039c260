/*
 * Holds one internal message with a subject, body and sender, optionally inside a conversation.
 * The user, role and department targets are stored as JSON arrays that start as "[]". These sit
 * next to a Recipients collection of per-user rows and a list of attachments.
 */
namespace Ebys.Domain.Entities;

public class InternalMessage : BaseEntity
{
    public Guid? InternalConversationId { get; set; }
    public string Subject { get; set; } = string.Empty;
    public string Body { get; set; } = string.Empty;
    public Guid SenderUserId { get; set; }
    public string TargetUserIdsJson { get; set; } = "[]";
    public string TargetRoleIdsJson { get; set; } = "[]";
    public string TargetDepartmentIdsJson { get; set; } = "[]";

    public User SenderUser { get; set; } = null!;
    public InternalConversation? InternalConversation { get; set; }
    public ICollection<InternalMessageRecipient> Recipients { get; set; } = new List<InternalMessageRecipient>();
    public ICollection<CollaborationAttachment> Attachments { get; set; } = new List<CollaborationAttachment>();
}
