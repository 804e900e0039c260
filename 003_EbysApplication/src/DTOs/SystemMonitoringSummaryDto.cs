/*
 * Summarizes system health at one check time, with service counts; usage figures and the last
 * backup time are nullable, so each may be absent.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record SystemMonitoringSummaryDto(
    MonitoringStatus SystemStatus,
    double? CpuUsagePercent,
    double? MemoryUsagePercent,
    double? HighestDiskUsagePercent,
    bool DatabaseConnected,
    int HealthyServiceCount,
    int ServiceCount,
    DateTime? LastSuccessfulBackupAtUtc,
    DateTime CheckedAtUtc);
