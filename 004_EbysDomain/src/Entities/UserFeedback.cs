/*
 * Records one piece of feedback from a user: type, status, text, page and user agent, an optional
 * screenshot as a path or as stored bytes with content type and size, and who resolved it and
 * when.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class UserFeedback : BaseEntity
{
    public Guid UserId { get; set; }
    public FeedbackType Type { get; set; }
    /// <summary>
    /// New feedback starts with status Açık.
    /// </summary>
    public FeedbackStatus Status { get; set; } = FeedbackStatus.Açık;
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string? PageUrl { get; set; }
    public string? UserAgent { get; set; }
    public string? ScreenshotPath { get; set; }
    public byte[]? ScreenshotContent { get; set; }
    public string? ScreenshotContentType { get; set; }
    public long? ScreenshotSizeBytes { get; set; }
    public DateTime? ResolvedAtUtc { get; set; }
    public Guid? ResolvedByUserId { get; set; }

    public User User { get; set; } = null!;
    public User? ResolvedByUser { get; set; }
}
