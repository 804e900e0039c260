/*
 * Declares two immutable records that carry monitoring readings, one for the server and its
 * process and one per disk; nullable members let a reading be absent.
 */
using Ebys.Domain.Enums;
namespace Ebys.Application.DTOs;
public record ServerResourceStatusDto(
    bool IsAvailable,
    string ServerName,
    string OperatingSystem,
    DateTime CheckedAtUtc,
    TimeSpan ApplicationUptime,
    TimeSpan? ServerUptime,
    int ProcessorCount,
    double? CpuUsagePercent,
    long? TotalMemoryBytes,
    long? UsedMemoryBytes,
    long? AvailableMemoryBytes,
    double? MemoryUsagePercent,
    long ProcessMemoryBytes,
    double? ProcessCpuUsagePercent,
    string Message);
/// <summary>
/// Status uses the domain MonitoringStatus enum, imported above.
/// </summary>
public record DiskUsageDto(
    string Name,
    string Label,
    string DriveType,
    long? TotalBytes,
    long? UsedBytes,
    long? AvailableBytes,
    double? UsagePercent,
    MonitoringStatus Status,
    bool ContainsDocumentStorage,
    bool ContainsBackupDirectory,
    string Message);
