/*
 * Immutable records that carry data for delegating a user's inbox to another user over a date
 * range, for showing one feedback entry in detail, and for returning a screenshot's bytes with its
 * content type.
 */
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record UserProxyCreateDto(
    Guid DelegateeUserId,
    DateTime StartDate,
    DateTime EndDate,
    string? Reason,
    InboxAccessType InboxAccessType
)
{
    /// <summary>
    /// Sits outside the positional parameters, so callers set it with an object initializer; it
    /// stays null when they don't.
    /// </summary>
    public Guid? DelegatedUserPositionId { get; init; }
}

public record UserFeedbackDetailDto(
    Guid Id,
    FeedbackType Type,
    FeedbackStatus Status,
    string Title,
    string Description,
    Guid UserId,
    string? UserDisplayName,
    string? UserEmail,
    string? UserPhoneNumber,
    string? PageUrl,
    string? UserAgent,
    bool HasScreenshot,
    string? ScreenshotContentType,
    long? ScreenshotSizeBytes,
    DateTime CreatedDate,
    DateTime? ResolvedAtUtc,
    Guid? ResolvedByUserId,
    string? ResolvedByUserDisplayName);

public record UserFeedbackScreenshotDto(byte[] Content, string ContentType);
