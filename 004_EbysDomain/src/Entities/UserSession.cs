/*
 * Stores one session of a user on a channel. It keeps device and client details, last activity,
 * idle and absolute expiries, the active position and proxy ids, revocation data and the session's
 * refresh tokens.
 */
namespace Ebys.Domain.Entities;

/// <summary>
/// Web kullanıcı oturumunu tüm sunucu üzerinden tekilleştirir. Eski MobileSession
/// davranışını web oturumlarına da açar.
/// </summary>
public sealed class UserSession : BaseEntity
{
    public Guid UserId { get; set; }
    public Ebys.Domain.Enums.SessionChannel Channel { get; set; }
    public Guid? DeviceInstallationId { get; set; }
    public string? DeviceIdHash { get; set; }
    public string? Platform { get; set; }
    public string? AppVersion { get; set; }
    public string? IpAddress { get; set; }
    public string? UserAgent { get; set; }
    public DateTime LastSeenAtUtc { get; set; }
    /// <summary>
    /// IdleExpiresAtUtc and AbsoluteExpiresAtUtc are separate values; the entity does not itself
    /// keep one earlier than the other.
    /// </summary>
    public DateTime IdleExpiresAtUtc { get; set; }
    public DateTime AbsoluteExpiresAtUtc { get; set; }
    public Guid? ActiveUserPositionId { get; set; }
    public Guid? ActiveProxyId { get; set; }
    public DateTime? RevokedAtUtc { get; set; }
    public string? RevocationReason { get; set; }
    public byte[] RowVersion { get; set; } = [];

    public User User { get; set; } = null!;
    public MobileDeviceInstallation? DeviceInstallation { get; set; }
    public ICollection<RefreshToken> RefreshTokens { get; set; } = new List<RefreshToken>();
}
