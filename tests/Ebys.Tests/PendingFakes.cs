using Ebys.Application.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Ebys.Tests;

/// <summary>
/// Stand-ins, for tests only, of application services whose real implementations are still being
/// written elsewhere. Each is added with TryAdd, so it gives way to the real one once that lands;
/// remove it then.
/// </summary>
internal static class PendingFakes
{
    public static void Add(IServiceCollection services)
    {
        services.TryAddScoped<IAuditService, NoAudit>();
    }

    private sealed class NoAudit : IAuditService
    {
        public Task LogAsync(string action, string targetType, Guid? targetId, string result, Guid? userId,
            string? ipAddress = null, string? description = null, object? details = null,
            CancellationToken cancellationToken = default, string eventType = "UserAction",
            string? correlationId = null, string? note = null, object? metadata = null, string? failureReason = null)
            => Task.CompletedTask;

        public Task<IReadOnlyList<Ebys.Application.DTOs.AuditEventDto>> SearchAsync(
            Ebys.Application.DTOs.AuditQueryDto query, CancellationToken cancellationToken = default)
            => throw new NotSupportedException();
    }
}
