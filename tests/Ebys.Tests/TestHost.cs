/*
 * Builds the library's services the way a host would, over one in-memory SQLite connection that is
 * opened in the constructor and registered as a singleton. The database therefore lives exactly as
 * long as this object. Caller settings and a configure callback are applied after the defaults, so
 * a test can override them. The schema is created once from the context. Scope hands out scopes
 * whose ClaimsPrincipal carries a chosen user id. Dispose releases the provider, then the
 * connection, then the temporary folder.
 */
using System.Security.Claims;
using Ebys.Application;
using Ebys.Infrastructure;
using Ebys.Infrastructure.Persistence;
using Ebys.Stubs;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Ebys.Tests;

/// <summary>
/// Composes the library as a host does (application, infrastructure, stand-ins) over an in-memory
/// SQLite database that lives as long as this object.
/// </summary>
public sealed class TestHost : IDisposable
{
    /// <summary>
    /// An in-memory SQLite database disappears when its last connection closes, so this one
    /// connection is kept open for the host's whole life.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");

    public TestHost(IDictionary<string, string?>? settings = null, Action<IServiceCollection>? configure = null)
    {
        _connection.Open();
        Folder = Directory.CreateTempSubdirectory("ebys-test-").FullName;
        var values = new Dictionary<string, string?> { ["Storage:Root"] = Path.Combine(Folder, "storage") };
        // Caller settings are copied after the default, so a test may replace Storage:Root as well
        // as add keys.
        foreach (var pair in settings ?? new Dictionary<string, string?>())
            values[pair.Key] = pair.Value;
        Configuration = new ConfigurationBuilder().AddInMemoryCollection(values).Build();

        var services = new ServiceCollection();
        services.AddSingleton(_connection);
        services.AddSingleton(Configuration);
        services.AddEbysApplication();
        services.AddEbysInfrastructure(Configuration);
        services.AddEbysStubs();
        // The callback runs last, so a test can replace any registration made above.
        configure?.Invoke(services);
        Services = services;
        // ValidateScopes makes resolving a scoped service from the root throw, which is why the
        // schema is created through a scope.
        Provider = services.BuildServiceProvider(new ServiceProviderOptions { ValidateScopes = true });
        using var scope = Provider.CreateScope();
        scope.ServiceProvider.GetRequiredService<EbysDbContext>().Database.EnsureCreated();
    }

    public IServiceCollection Services { get; }
    public ServiceProvider Provider { get; }
    public IConfiguration Configuration { get; }
    /// <summary>A temporary folder of this host (storage, mail and SMS drops).</summary>
    public string Folder { get; }

    /// <summary>A scope signed in as the given user (none when null), with any extra claims.</summary>
    public IServiceScope Scope(Guid? userId = null, params Claim[] claims)
    {
        var scope = Provider.CreateScope();
        if (userId is not null)
        {
            // The user id goes in NameIdentifier, followed by any extra claims, under the "test"
            // authentication type.
            var identity = new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, userId.Value.ToString()), .. claims], "test");
            scope.ServiceProvider.GetRequiredService<ClaimsPrincipal>().AddIdentity(identity);
        }
        return scope;
    }

    public void Dispose()
    {
        // The provider is disposed before the connection, so services that still use the
        // connection are released first.
        Provider.Dispose();
        _connection.Dispose();
        // An IOException, for example from a file still in use, is ignored so cleanup cannot fail
        // a test; other exceptions propagate.
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}

public static class ScopeExtensions
{
    /// <summary>
    /// Throws when T is not registered.
    /// </summary>
    public static T Get<T>(this IServiceScope scope) where T : notnull => scope.ServiceProvider.GetRequiredService<T>();
}
