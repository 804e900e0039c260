namespace Ebys.Domain.Entities;

/// <summary>
/// HelperDesktop'ın eşleştirdiği cihazın oturum kaydı; yenileme jetonunun
/// yalnızca özetini saklar.
/// </summary>
public sealed class HelperDesktopSession : BaseEntity
{
    /// <summary>
    /// Stores hashes only, so a stolen database row cannot be replayed as a device id or refresh
    /// token.
    /// </summary>
    public Guid UserId { get; set; }

    /// <summary>Makine kimliğinden üretilen, ham değeri saklanmayan özet.</summary>
    public string DeviceIdHash { get; set; } = string.Empty;

    /// <summary>Yenileme jetonunun ham değeri değil, özeti.</summary>
    public string TokenHash { get; set; } = string.Empty;

    public string DeviceName { get; set; } = string.Empty;
    public string AppVersion { get; set; } = string.Empty;
    public string PortalOrigin { get; set; } = string.Empty;
    public DateTime LastSeenAtUtc { get; set; }
    /// <summary>
    /// The session ends at the idle expiry or the absolute expiry, whichever comes first;
    /// LastSeenAtUtc moves the idle limit forward but never the absolute one.
    /// </summary>
    public DateTime IdleExpiresAtUtc { get; set; }
    public DateTime AbsoluteExpiresAtUtc { get; set; }
    /// <summary>
    /// Once set, the session is revoked regardless of either expiry time.
    /// </summary>
    public DateTime? RevokedAtUtc { get; set; }
    public string? RevocationReason { get; set; }
    public User User { get; set; } = null!;
}

/// <summary>Masaüstü bildirimlerinin teslimi için kuyruk kaydı.</summary>
public sealed class DesktopNotificationOutbox : BaseEntity
{
    public Guid UserId { get; set; }
    public Guid NotificationId { get; set; }
    /// <summary>
    /// Queue rows start as Pending; AttemptCount and LastError record failed delivery attempts.
    /// </summary>
    public Ebys.Domain.Enums.OutboxStatus Status { get; set; } = Ebys.Domain.Enums.OutboxStatus.Pending;
    public int AttemptCount { get; set; }
    public DateTime? ProcessedAtUtc { get; set; }
    public string? LastError { get; set; }
    public Notification Notification { get; set; } = null!;
}

/// <summary>
/// HelperDesktop'taki "EBYS'ye Gönder" akışı için geçici içerik havuzu.
/// Tüketildiğinde oluşturulan belgeye bağlanır.
/// </summary>
public sealed class HelperDesktopImportBatch : BaseEntity
{
    public Guid UserId { get; set; }

    public HelperDesktopImportAction Action { get; set; }

    /// <summary>
    /// A batch is usable only while it is unconsumed and not yet expired.
    /// </summary>
    public DateTime ExpiresAtUtc { get; set; }

    public DateTime? ConsumedAtUtc { get; set; }

    /// <summary>
    /// Set together with ConsumedAtUtc to point at the document created from the batch.
    /// </summary>
    public Guid? ConsumedDocumentId { get; set; }

    public User User { get; set; } = null!;

    public ICollection<HelperDesktopImportFile> Files { get; set; } = new List<HelperDesktopImportFile>();
}
