using System.Security.Claims;
using FluentValidation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Ebys.Application;

public static class DependencyInjection
{
    /// <summary>
    /// Registers every service class of Ebys.Application.Services against each of its service
    /// interfaces (scoped; one instance per scope serves all of a class's interfaces), the
    /// validators and the MediatR handlers of this assembly. The signed-in user is the scope's
    /// ClaimsPrincipal: a host that has none registered gets an empty one per scope, to which it adds
    /// the user's identity.
    /// </summary>
    public static IServiceCollection AddEbysApplication(this IServiceCollection services)
    {
        var assembly = typeof(DependencyInjection).Assembly;
        const string servicesNamespace = "Ebys.Application.Services";
        foreach (var type in assembly.GetTypes().Where(t => t is { IsClass: true, IsAbstract: false, IsGenericTypeDefinition: false } && t.Namespace == servicesNamespace))
        {
            var contracts = type.GetInterfaces().Where(i => i.Namespace == servicesNamespace).ToList();
            if (contracts.Count == 0)
                continue;
            services.AddScoped(type);
            foreach (var contract in contracts)
                services.AddScoped(contract, provider => provider.GetRequiredService(type));
        }

        services.TryAddScoped(_ => new ClaimsPrincipal());
        services.AddValidatorsFromAssembly(assembly, ServiceLifetime.Scoped, includeInternalTypes: true);
        services.AddMediatR(configuration => configuration.RegisterServicesFromAssembly(assembly));
        return services;
    }
}
