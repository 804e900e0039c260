using Ebys.Application.Services;
using Microsoft.Extensions.DependencyInjection;

namespace Ebys.Stubs;

public static class DependencyInjection
{
    /// <summary>
    /// Registers the stand-ins for the outside servers and devices (see README, Stand-ins). They
    /// read their settings from the IConfiguration registered in the container.
    /// </summary>
    public static IServiceCollection AddEbysStubs(this IServiceCollection services)
    {
        services.AddSingleton<ISmsNotificationSender, SmsFolderSender>();
        services.AddSingleton<IEsignService, SoftwareEsignService>();
        services.AddSingleton<IKepProvider, KepProviderFolder>();
        return services;
    }
}
