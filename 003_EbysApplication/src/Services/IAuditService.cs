using Ebys.Application.DTOs;
using System.Threading;

namespace Ebys.Application.Services;

public interface IAuditService
{
    /// <summary>
    /// cancellationToken sits before eventType and correlationId, so setting those two needs named
    /// arguments. eventType defaults to "UserAction".
    /// note (the user's own text), metadata (extra data) and failureReason are optional extras that
    /// some callers pass by name.
    /// </summary>
    Task LogAsync(
        string action,
        string targetType,
        Guid? targetId,
        string result,
        Guid? userId,
        string? ipAddress = null,
        string? description = null,
        object? details = null,
        CancellationToken cancellationToken = default,
        string eventType = "UserAction",
        string? correlationId = null,
        string? note = null,
        object? metadata = null,
        string? failureReason = null);
    Task<IReadOnlyList<AuditEventDto>> SearchAsync(AuditQueryDto query, CancellationToken cancellationToken = default);
}
