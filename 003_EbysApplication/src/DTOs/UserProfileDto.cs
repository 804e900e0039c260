/*
 * Read-only user profile whose computed properties build display text from the stored names,
 * prefix, position and title.
 */
using Ebys.Domain.Entities;

namespace Ebys.Application.DTOs;

public record UserProfileDto(
    Guid Id,
    string FirstName,
    string LastName,
    string Email,
    string? NamePrefix,
    string? PhoneNumber,
    string? NationalId,
    string? TitleName,
    string? PositionName,
    string? DepartmentName,
    bool HasProfilePhoto,
    long? ProfilePhotoVersion)
{
    /// <summary>
    /// Trim drops the stray space when one name is empty: "Ali" and "" give "Ali".
    /// </summary>
    public string FullName => $"{FirstName} {LastName}".Trim();

    /// <summary>
    /// A whitespace-only prefix counts as none.
    /// </summary>
    public string DisplayName =>
        string.IsNullOrWhiteSpace(NamePrefix)
            ? FullName
            : $"{NamePrefix} {FullName}";

    /// <summary>
    /// Falls back to fixed text when User.ResolveSignaturePosition returns null.
    /// </summary>
    public string PositionDisplay =>
        User.ResolveSignaturePosition(PositionName, TitleName)
        ?? "Pozisyon tanımlanmamış";

    /// <summary>
    /// Trimming before indexing skips leading spaces, and a blank part adds nothing, so " ali" and
    /// "" give "A".
    /// </summary>
    public string Initials =>
        $"{(string.IsNullOrWhiteSpace(FirstName) ? string.Empty : FirstName.Trim()[0].ToString())}{(string.IsNullOrWhiteSpace(LastName) ? string.Empty : LastName.Trim()[0].ToString())}"
            .ToUpperInvariant();
}
