using Ebys.Application.DTOs;
using System.Threading;

namespace Ebys.Application.Services;

public interface IAuditService
{
    /// <summary>
    /// cancellationToken sits before eventType and correlationId, so setting those two needs named
    /// arguments. eventType defaults to "UserAction".
    /// </summary>
    Task LogAsync(
        string action,
        string targetType,
        Guid? targetId,
        string result,
        Guid? userId,
        string? ipAddress,
        string? description = null,
        object? details = null,
        CancellationToken cancellationToken = default,
        string eventType = "UserAction",
        string? correlationId = null);
    Task<IReadOnlyList<AuditEventDto>> SearchAsync(AuditQueryDto query, CancellationToken cancellationToken = default);
}
