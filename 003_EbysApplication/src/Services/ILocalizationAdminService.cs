/*
 * Declares a synchronous list of supported cultures and a bool check for a single culture string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ILocalizationAdminService
{
    IReadOnlyList<SupportedCultureDto> GetSupportedCultures();
    bool IsSupportedCulture(string culture);
}
