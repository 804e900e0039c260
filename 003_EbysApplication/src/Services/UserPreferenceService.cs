/*
 * Stores each user's display and portal preferences as one JSON string in a SystemSettings row
 * keyed by user id. Reads deserialize and normalize that row. Writes normalize first, then insert
 * or update the row and call SaveChangesAsync once. The release-notes version is kept apart:
 * SaveAsync preserves it, and MarkReleaseNotesSeenAsync changes only it.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;
using System.Text.Json;

namespace Ebys.Application.Services;

public class UserPreferenceService : IUserPreferenceService
{
    private const string PreferenceKeyPrefix = "User.Preference.";
    /// <summary>
    /// Web defaults give camelCase property names and case-insensitive matching when reading.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    private readonly IUnitOfWork _uow;

    public UserPreferenceService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    public async Task<UserPreferenceDto> GetAsync(Guid userId)
    {
        var key = BuildKey(userId);
        var setting = await _uow.SystemSettings.FirstOrDefaultAsync(x => x.Key == key);
        return Deserialize(setting);
    }

    public async Task SaveAsync(Guid userId, SaveUserPreferenceDto dto, string updatedBy)
    {
        var key = BuildKey(userId);
        var setting = await _uow.SystemSettings.FirstOrDefaultAsync(x => x.Key == key);
        // The incoming DTO carries no release-notes version, so the stored one is copied across;
        // without this, every save would reset it.
        var existingPreferences = Deserialize(setting);
        var normalized = Normalize(new UserPreferenceDto
        {
            Theme = dto.Theme,
            Culture = dto.Culture,
            LandingPage = dto.LandingPage,
            PortalWidgetKeys = dto.PortalWidgetKeys,
            LastSeenReleaseNotesVersion = existingPreferences.LastSeenReleaseNotesVersion
        });

        await SaveSettingAsync(setting, userId, normalized, updatedBy);
    }

    public async Task MarkReleaseNotesSeenAsync(Guid userId, string version, string updatedBy)
    {
        // A blank version writes nothing and leaves the stored preferences untouched.
        if (string.IsNullOrWhiteSpace(version))
            return;

        var key = BuildKey(userId);
        var setting = await _uow.SystemSettings.FirstOrDefaultAsync(x => x.Key == key);
        var preferences = Normalize(Deserialize(setting) with { LastSeenReleaseNotesVersion = version });
        await SaveSettingAsync(setting, userId, preferences, updatedBy);
    }

    private async Task SaveSettingAsync(SystemSetting? setting, Guid userId, UserPreferenceDto preferences, string updatedBy)
    {
        var payload = JsonSerializer.Serialize(preferences, JsonOptions);
        // No row yet means a first save, so a new setting is added under the user's key. Only the
        // update path stamps LastModifiedDate in UTC and LastModifiedByUserId.
        if (setting == null)
        {
            await _uow.SystemSettings.AddAsync(new SystemSetting
            {
                Key = BuildKey(userId),
                Value = payload,
                Description = "Kullanıcı görünüm ve portal tercihleri",
                Category = SettingCategory.System,
                CreatedBy = updatedBy
            });
        }
        else
        {
            setting.Value = payload;
            setting.Category = SettingCategory.System;
            setting.Description = "Kullanıcı görünüm ve portal tercihleri";
            setting.UpdatedBy = updatedBy;
            setting.LastModifiedDate = DateTime.UtcNow;
            setting.LastModifiedByUserId = userId;
            _uow.SystemSettings.Update(setting);
        }

        await _uow.SaveChangesAsync();
    }

    private static UserPreferenceDto Deserialize(SystemSetting? setting)
    {
        // A missing row or blank value returns a default DTO, and the catch swallows parse errors
        // and returns one too. A JSON null becomes a default that is then normalized.
        if (setting == null || string.IsNullOrWhiteSpace(setting.Value))
            return new UserPreferenceDto();

        try
        {
            return Normalize(JsonSerializer.Deserialize<UserPreferenceDto>(setting.Value, JsonOptions) ?? new UserPreferenceDto());
        }
        catch
        {
            return new UserPreferenceDto();
        }
    }

    private static string BuildKey(Guid userId) => $"{PreferenceKeyPrefix}{userId}";

    private static UserPreferenceDto Normalize(UserPreferenceDto dto)
    {
        // Keys are processed in order: blanks are dropped, each key is trimmed, and
        // case-insensitive duplicates are removed, keeping the first. A key is then kept only if
        // DefaultKeys contains it or it exactly equals one of the four listed keys, and at most
        // four keys survive. For example, [" upcoming", "UPCOMING", "", "quickActions"] gives
        // ["upcoming", "quickActions"] if DefaultKeys contains "upcoming".
        var widgets = dto.PortalWidgetKeys
            .Where(key => !string.IsNullOrWhiteSpace(key))
            .Select(key => key.Trim())
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .Where(key => PortalWidgetCatalog.DefaultKeys.Contains(key)
                || key == "pinnedNotes" || key == "draftDocuments" || key == "recentDocuments" || key == "quickActions")
            .Take(4)
            .ToList();

        // An empty result is replaced by the whole DefaultKeys list.
        if (widgets.Count == 0)
            widgets = PortalWidgetCatalog.DefaultKeys.ToList();

        // Culture is only trimmed, with "tr-TR" used when it is blank; it is not checked against
        // the supported cultures here.
        return dto with
        {
            Theme = NormalizeTheme(dto.Theme),
            Culture = string.IsNullOrWhiteSpace(dto.Culture) ? "tr-TR" : dto.Culture.Trim(),
            LandingPage = NormalizeLandingPage(dto.LandingPage),
            PortalWidgetKeys = widgets,
            LastSeenReleaseNotesVersion = NormalizeVersion(dto.LastSeenReleaseNotesVersion)
        };
    }

    /// <summary>
    /// Any value other than "dark" in any letter case, including null, becomes "light".
    /// </summary>
    private static string NormalizeTheme(string? theme) =>
        string.Equals(theme, "dark", StringComparison.OrdinalIgnoreCase) ? "dark" : "light";

    private static string NormalizeLandingPage(string? landingPage) =>
        string.IsNullOrWhiteSpace(landingPage) ? "/Home/Index" : landingPage.Trim();

    private static string? NormalizeVersion(string? version)
    {
        if (string.IsNullOrWhiteSpace(version))
            return null;

        var normalized = version.Trim();
        // A trimmed version longer than 30 characters is cut to its first 30.
        return normalized.Length <= 30 ? normalized : normalized[..30];
    }
}
