namespace Ebys.Application.DTOs;

/// <summary>
/// One recorded audit event; RealUserId and ProxyId are set when the action was done by proxy.
/// </summary>
public record AuditEventDto(
    Guid Id,
    DateTime OccurredAtUtc,
    string EventType,
    string Action,
    string TargetType,
    Guid? TargetId,
    string Result,
    Guid? UserId,
    Guid? RealUserId,
    Guid? ProxyId,
    string? IpAddress,
    string? Description,
    string? DetailsJson,
    string? CorrelationId);
