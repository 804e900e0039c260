/*
 * Records for a user's stored preferences and for saving them, both with the same defaults for
 * theme, culture, landing page and widget keys.
 */
namespace Ebys.Application.DTOs;

public record UserPreferenceDto
{
    public string Theme { get; init; } = "light";
    public string Culture { get; init; } = "tr-TR";
    public string LandingPage { get; init; } = "/Home/Index";
    /// <summary>
    /// ToList gives each instance its own copy of the default keys.
    /// </summary>
    public List<string> PortalWidgetKeys { get; init; } = PortalWidgetCatalog.DefaultKeys.ToList();
    public string? LastSeenReleaseNotesVersion { get; init; }
}

public record SaveUserPreferenceDto
{
    public string Theme { get; init; } = "light";
    public string Culture { get; init; } = "tr-TR";
    public string LandingPage { get; init; } = "/Home/Index";
    public List<string> PortalWidgetKeys { get; init; } = PortalWidgetCatalog.DefaultKeys.ToList();
}
