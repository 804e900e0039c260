/*
 * Resolves one KEP provider out of the injected set by comparing each provider's Code with the
 * requested code, trimmed and ignoring case; the first match wins and no match throws
 * InvalidOperationException.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

/// <summary>
/// Picks one of the registered IKepProvider implementations by its code.
/// </summary>
public class KepProviderFactory : IKepProviderFactory
{
    private readonly IEnumerable<IKepProvider> _providers;

    public KepProviderFactory(IEnumerable<IKepProvider> providers)
    {
        _providers = providers;
    }

    public IReadOnlyList<KepProviderDescriptorDto> GetProviders() => throw new NotSupportedException();

    public IKepProvider GetRequired(string providerCode)
    {
        return _providers.FirstOrDefault(x => string.Equals(x.Code, providerCode?.Trim(), StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidOperationException($"\"{providerCode}\" KEP sağlayıcısı tanımlı değil.");
    }
}
