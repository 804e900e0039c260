/*
 * Resolves every registered service whose type lives in the application's own namespaces, MediatR
 * or FluentValidation, skipping open generics. Resolution happens from a scope with a random user
 * id. Failures are collected rather than thrown, so one run lists every broken registration, each
 * with its innermost exception message.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Ebys.Tests;

public class CompositionTests
{
    [Fact]
    public void Every_registered_service_resolves_with_its_dependencies()
    {
        using var host = new TestHost();
        using var scope = host.Scope(Guid.NewGuid());
        var failures = new List<string>();
        foreach (var descriptor in host.Services.Where(d => !d.ServiceType.IsGenericTypeDefinition))
        {
            var ns = descriptor.ServiceType.Namespace ?? string.Empty;
            if (!ns.StartsWith("Ebys.") && !ns.StartsWith("MediatR") && !ns.StartsWith("FluentValidation"))
                continue;
            try { scope.ServiceProvider.GetRequiredService(descriptor.ServiceType); }
            catch (Exception ex) { failures.Add($"{descriptor.ServiceType.Name}: {ex.GetBaseException().Message}"); }
        }
        Assert.True(failures.Count == 0, string.Join("\n", failures.Distinct()));
    }
}
