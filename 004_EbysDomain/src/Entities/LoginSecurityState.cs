/*
 * Tracks failed login attempts per IP address with a count, the last failure time and an optional
 * block end time.
 */
namespace Ebys.Domain.Entities;

public class LoginSecurityState : BaseEntity
{
    public string IpAddress { get; set; } = string.Empty;
    public int FailedAttemptCount { get; set; }
    public DateTime? BlockedUntilUtc { get; set; }
    public DateTime? LastFailedAtUtc { get; set; }
}
