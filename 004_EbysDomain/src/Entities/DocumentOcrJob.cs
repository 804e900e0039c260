/*
 * OCR job for a document requested by a user. It starts Queued with zero attempts.
 */
namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

public class DocumentOcrJob : BaseEntity
{
    public Guid DocumentId { get; set; }
    public Guid RequestedByUserId { get; set; }
    public DocumentOcrJobStatus Status { get; set; } = DocumentOcrJobStatus.Queued;
    /// <summary>
    /// Extracted text, completion time, failure reason and next attempt time are nullable and stay
    /// null until set.
    /// </summary>
    public string? ExtractedText { get; set; }
    public DateTime? CompletedAt { get; set; }
    public string? FailureReason { get; set; }
    public int AttemptCount { get; set; }
    public DateTime? NextAttemptAtUtc { get; set; }

    public Document Document { get; set; } = null!;
    public User RequestedByUser { get; set; } = null!;
}
