namespace Ebys.Domain.Entities;

/// <summary>
/// One mobile app install of a user; push notifications go only to installs with a push token,
/// notifications enabled and no revocation.
/// </summary>
public class MobileDeviceInstallation : BaseEntity
{
    public Guid UserId { get; set; }
    public string? PushToken { get; set; }
    public bool NotificationsEnabled { get; set; } = true;
    public DateTime? RevokedAtUtc { get; set; }
}
