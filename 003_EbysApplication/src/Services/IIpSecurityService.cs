using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

/// <summary>
/// Implementations that don't override the per-user check fall back to the IP-only check, ignoring
/// user and scope.
/// </summary>
public interface IIpSecurityService
{
    Task<bool> IsAccessAllowedAsync(string ipAddress);
    Task<bool> ShouldRequireCaptchaAsync(string ipAddress);
    Task RegisterFailedAttemptAsync(string ipAddress);
    Task RegisterSuccessfulAttemptAsync(string ipAddress);

    /// <summary>
    /// Verify whether the given user is allowed to access the system from this IP.
    /// </summary>
    Task<bool> IsUserAccessAllowedAsync(Guid userId, string ipAddress, NetworkAccessScope scope = NetworkAccessScope.All)
        => IsAccessAllowedAsync(ipAddress);
}
