using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

/// <summary>
/// Declares reading and saving user preferences, and recording a release notes version as seen.
/// </summary>
public interface IUserPreferenceService
{
    Task<UserPreferenceDto> GetAsync(Guid userId);
    Task SaveAsync(Guid userId, SaveUserPreferenceDto dto, string updatedBy);
    Task MarkReleaseNotesSeenAsync(Guid userId, string version, string updatedBy);
}
