/*
 * Declares the monitoring summary; forceRefresh defaults to false.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ISystemMonitoringDashboardService
{
    Task<SystemMonitoringSummaryDto> GetSummaryAsync(
        bool forceRefresh = false,
        CancellationToken cancellationToken = default);
}
