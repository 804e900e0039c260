/*
 * Lock a user holds on a document. LockedAt defaults to construction time in UTC, and ReleasedAt
 * stays null until set.
 */
namespace Ebys.Domain.Entities;

public class DocumentLock : BaseEntity
{
    public Guid DocumentId { get; set; }
    public Guid LockedByUserId { get; set; }
    public DateTime LockedAt { get; set; } = DateTime.UtcNow;
    public DateTime? ReleasedAt { get; set; }
    public string? Note { get; set; }

    public Document Document { get; set; } = null!;
    public User LockedByUser { get; set; } = null!;
}
