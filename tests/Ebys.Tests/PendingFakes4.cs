// Test-local fakes for services other helpers are writing in parallel; delete this file once
// their implementations are merged (TryAdd keeps a real registration when there is one).
using System.Reflection;
using Ebys.Application.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Ebys.Tests;

public static class PendingFakes4
{
    public static void Add(IServiceCollection services)
    {
        services.TryAddScoped(_ => PendingFake<IAuditService>.Create());
        services.TryAddScoped(_ => PendingFake<IUserActorService>.Create());
        services.TryAddScoped(_ => PendingFake<ISystemSettingService>.Create());
        services.TryAddScoped(_ => PendingFake<IEmailNotificationSender>.Create());
    }
}

/// <summary>Calls returning a plain Task complete doing nothing; every other call throws.</summary>
public class PendingFake<T> : DispatchProxy where T : class
{
    public static T Create() => DispatchProxy.Create<T, PendingFake<T>>();

    protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        => targetMethod!.ReturnType == typeof(Task)
            ? Task.CompletedTask
            : throw new NotSupportedException($"{typeof(T).Name}.{targetMethod.Name} is not written yet.");
}
