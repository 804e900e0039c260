/*
 * Scheduled dispatch of a document requested by a user, set for a UTC time and starting in Pending
 * status.
 */
namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

public class DocumentDispatchSchedule : BaseEntity
{
    public Guid DocumentId { get; set; }
    public Guid RequestedByUserId { get; set; }
    public DateTime ScheduledForUtc { get; set; }
    public DocumentDispatchScheduleStatus Status { get; set; } = DocumentDispatchScheduleStatus.Pending;
    /// <summary>
    /// AttemptCount starts at zero. ProcessedAtUtc and ErrorMessage stay null until set.
    /// </summary>
    public int AttemptCount { get; set; }
    public DateTime? ProcessedAtUtc { get; set; }
    public string? ErrorMessage { get; set; }

    public Document Document { get; set; } = null!;
    public User RequestedByUser { get; set; } = null!;
}
