/*
 * Positional record describing one database backup: its request, timing, status and outcome.
 */
using Ebys.Domain.Enums;
using System;

namespace Ebys.Application.DTOs
{
    /// <summary>
    /// Size, start, completion and duration are nullable, so a record can omit them.
    /// </summary>
    public record DatabaseBackupOperationDto(
        Guid Id,
        string DatabaseName,
        DatabaseBackupType BackupType,
        string FileName,
        long? FileSizeBytes,
        string RequestedByUserName,
        DateTime RequestedAtUtc,
        DateTime? StartedAtUtc,
        DateTime? CompletedAtUtc,
        DatabaseBackupStatus Status,
        long? DurationMilliseconds,
        string ErrorMessage
    );
}
