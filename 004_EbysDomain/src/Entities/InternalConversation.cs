/*
 * Groups participants and messages into a conversation with an optional title, a group flag and
 * the time of its last message.
 */
namespace Ebys.Domain.Entities;

public class InternalConversation : BaseEntity
{
    public string? Title { get; set; }
    public bool IsGroup { get; set; }
    public DateTime LastMessageAt { get; set; }

    public ICollection<InternalConversationParticipant> Participants { get; set; } = new List<InternalConversationParticipant>();
    public ICollection<InternalMessage> Messages { get; set; } = new List<InternalMessage>();
}
