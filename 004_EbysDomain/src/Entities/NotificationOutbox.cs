using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Bildirimi API transaction'ından depolanmış işlere ayıran durable outbox kaydı.
/// Kullanıcıya özel DB bildirimi, e-posta ve FCM taslakları bu kayıttan hedeflenir.
/// SignalR ve udp-notifier yalnızca commit sonrası tetikleme bildirimi taşır.
/// </summary>
public sealed class NotificationOutbox : BaseEntity
{
    /// <summary>
    /// Each entry targets exactly one user and starts as Pending with zero attempts.
    /// </summary>
    public Guid UserId { get; set; }
    public Guid? NotificationId { get; set; }
    public Guid? DeviceInstallationId { get; set; }
    public string PayloadJson { get; set; } = string.Empty;
    public OutboxStatus Status { get; set; } = OutboxStatus.Pending;
    /// <summary>
    /// AttemptCount grows per processing try; ProcessedAtUtc, ResultCode and LastError record the
    /// outcome.
    /// </summary>
    public int AttemptCount { get; set; }
    public DateTime? ProcessedAtUtc { get; set; }
    public string? ResultCode { get; set; }
    public string? LastError { get; set; }
}
