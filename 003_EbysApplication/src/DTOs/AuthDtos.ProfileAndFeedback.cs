/*
 * Immutable records carry data for a user changing their own password, uploading and reading a
 * profile photo, picking users from a list, and creating and listing feedback; only one derived
 * property holds any logic.
 */
using System.ComponentModel.DataAnnotations;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record ChangeOwnPasswordDto(
    string CurrentPassword,
    string NewPassword,
    string ConfirmPassword);

public record ProfilePhotoUploadDto(byte[] Content, string ContentType);

public record ProfilePhotoDto(byte[] Content, string ContentType, long Version);

public record UserSelectDto(
    Guid Id,
    string FullName,
    string TitleName,
    string? DepartmentName)
{
    public string? PhoneNumber { get; init; }
    public string? PositionName { get; init; }

    /// <summary>
    /// This is computed from PositionName and TitleName on every read rather than stored, so a
    /// PositionName set by object initializer is reflected without extra assignment.
    /// </summary>
    public string? SignaturePosition => User.ResolveSignaturePosition(PositionName, TitleName);
}

public record CreateUserFeedbackDto(
    FeedbackType Type,
    string Title,
    string Description)
{
    public string? PageUrl { get; init; }
    public string? ScreenshotDataUrl { get; init; }
}

public record UserFeedbackListItemDto(
    Guid Id,
    FeedbackType Type,
    FeedbackStatus Status,
    string Title,
    Guid UserId,
    string UserDisplayName,
    string UserEmail,
    DateTime CreatedDate,
    DateTime? ResolvedAtUtc);
