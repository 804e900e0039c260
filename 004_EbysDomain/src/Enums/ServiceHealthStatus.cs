/*
 * Service health levels 0 to 3; Unknown is the default 0.
 */
namespace Ebys.Domain.Enums;

public enum ServiceHealthStatus
{
    Unknown = 0,
    Healthy = 1,
    Degraded = 2,
    Unhealthy = 3
}
