namespace Ebys.Application.DTOs;

/// <summary>
/// Every filter is optional; Take caps how many of the newest matching events come back.
/// </summary>
public sealed record AuditQueryDto
{
    public Guid? UserId { get; init; }
    public string? Action { get; init; }
    public string? TargetType { get; init; }
    public Guid? TargetId { get; init; }
    public string? EventType { get; init; }
    public string? Result { get; init; }
    public string? CorrelationId { get; init; }
    public DateTime? FromUtc { get; init; }
    public DateTime? ToUtc { get; init; }
    public int Take { get; init; } = 100;
}
