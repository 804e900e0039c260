using Microsoft.Extensions.DependencyInjection;

namespace Ebys.Stubs;

public static class DependencyInjection
{
    /// <summary>
    /// Registers the stand-ins for the outside servers and devices (see README, Stand-ins).
    /// </summary>
    public static IServiceCollection AddEbysStubs(this IServiceCollection services)
    {
        return services;
    }
}
