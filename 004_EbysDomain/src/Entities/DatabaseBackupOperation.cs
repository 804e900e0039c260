/*
 * Tracks one database backup request through its life: backup type, status, target file,
 * requester, timestamps, size, duration and any error. A new operation starts as a Full backup in
 * Pending status.
 */
namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

public sealed class DatabaseBackupOperation : BaseEntity
{
    public string DatabaseName { get; set; } = string.Empty;
    public DatabaseBackupType BackupType { get; set; } = DatabaseBackupType.Full;
    public DatabaseBackupStatus Status { get; set; } = DatabaseBackupStatus.Pending;
    public string FileName { get; set; } = string.Empty;
    public string FilePath { get; set; } = string.Empty;
    /// <summary>
    /// Size, start, completion and duration are nullable and stay null until the operation records
    /// them.
    /// </summary>
    public long? FileSizeBytes { get; set; }
    public Guid RequestedByUserId { get; set; }
    public string RequestedByUserName { get; set; } = string.Empty;
    public DateTime RequestedAtUtc { get; set; }
    public DateTime? StartedAtUtc { get; set; }
    public DateTime? CompletedAtUtc { get; set; }
    public string? ErrorMessage { get; set; }

    public long? DurationMilliseconds { get; set; }

    /// <summary>
    /// Starts as an empty array, so the property is never null on a new instance.
    /// </summary>
    public byte[] RowVersion { get; set; } = Array.Empty<byte>();

    public User? RequestedByUser { get; set; }
}
