/*
 * Monitoring levels 0 to 3; Unknown is the default 0.
 */
namespace Ebys.Domain.Enums;

public enum MonitoringStatus
{
    Unknown = 0,
    Healthy = 1,
    Warning = 2,
    Critical = 3
}
