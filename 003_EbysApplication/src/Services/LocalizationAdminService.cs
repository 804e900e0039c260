/*
 * Keeps a fixed list of two cultures and checks codes against it case-insensitively, so "EN-us"
 * counts as supported, while null or unlisted codes return false.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public class LocalizationAdminService : ILocalizationAdminService
{
    private static readonly IReadOnlyList<SupportedCultureDto> SupportedCultures = new[]
    {
        new SupportedCultureDto("tr-TR", "Türkçe"),
        new SupportedCultureDto("en-US", "English")
    };

    public IReadOnlyList<SupportedCultureDto> GetSupportedCultures() => SupportedCultures;

    public bool IsSupportedCulture(string culture) =>
        SupportedCultures.Any(x => string.Equals(x.Culture, culture, StringComparison.OrdinalIgnoreCase));
}
