using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

/// <summary>
/// Declares reading and updating one's own profile, changing the password, and reading the profile
/// photo.
/// </summary>
public interface IUserProfileService
{
    Task<UserProfileDto> GetAsync(Guid userId);
    /// <summary>
    /// Update takes an optional photo upload and a separate removePhoto flag.
    /// </summary>
    Task<UserProfileDto> UpdateAsync(Guid userId, UpdateOwnProfileDto dto, ProfilePhotoUploadDto? photo, bool removePhoto, string updatedBy);
    Task ChangePasswordAsync(Guid userId, ChangeOwnPasswordDto dto, string updatedBy);
    Task<ProfilePhotoDto?> GetPhotoAsync(Guid userId);
}
