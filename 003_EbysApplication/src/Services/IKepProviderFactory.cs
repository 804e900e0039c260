/*
 * Declares listing provider descriptors and resolving one IKepProvider by a code string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IKepProviderFactory
{
    IReadOnlyList<KepProviderDescriptorDto> GetProviders();
    IKepProvider GetRequired(string providerCode);
}
