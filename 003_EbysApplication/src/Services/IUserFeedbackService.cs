/*
 * Declares user feedback: create a feedback entry with a user agent, list for admins, read detail
 * or screenshot, and resolve.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IUserFeedbackService
{
    Task<Guid> CreateAsync(CreateUserFeedbackDto dto, Guid userId, string? userAgent, string createdBy, CancellationToken cancellationToken = default);
    Task<IReadOnlyList<UserFeedbackListItemDto>> GetAdminListAsync(CancellationToken cancellationToken = default);
    /// <summary>
    /// Detail and screenshot lookups both return nullable results.
    /// </summary>
    Task<UserFeedbackDetailDto?> GetDetailAsync(Guid id, CancellationToken cancellationToken = default);
    Task<UserFeedbackScreenshotDto?> GetScreenshotAsync(Guid id, CancellationToken cancellationToken = default);
    Task ResolveAsync(Guid id, Guid resolvedByUserId, string resolvedBy, CancellationToken cancellationToken = default);
}
