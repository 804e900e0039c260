/*
 * Records that a deadline reminder of a given kind was sent to a user for a document, and when it
 * was sent.
 */
namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

public class DocumentDeadlineNotification : BaseEntity
{
    public Guid DocumentId { get; set; }
    public Guid UserId { get; set; }
    public DeadlineReminderKind ReminderKind { get; set; }
    public DateTime SentAtUtc { get; set; }

    public Document Document { get; set; } = null!;
    public User User { get; set; } = null!;
}
