/*
 * Records a pending QR login that ties a user to a web session through a hashed code, with an
 * expiry time and separate consumed and cancelled timestamps.
 */
namespace Ebys.Domain.Entities;

public sealed class MobileQrLoginRequest : BaseEntity
{
    public Guid UserId { get; set; }
    public Guid WebSessionId { get; set; }
    public string CodeHash { get; set; } = string.Empty;
    public DateTime ExpiresAtUtc { get; set; }
    public DateTime? ConsumedAtUtc { get; set; }
    public DateTime? CancelledAtUtc { get; set; }

    public User User { get; set; } = null!;
    public UserSession WebSession { get; set; } = null!;
}
