/*
 * Snapshot of one database check: connection state, server and engine identity, file sizes and
 * latest backup result.
 */
using System;

namespace Ebys.Application.DTOs
{
    public record DatabaseStatusDto(
        bool IsConnected,
        string ServerName,
        string DatabaseName,
        string Engine,
        string EngineVersion,
        long? DataSizeBytes,
        long? LogSizeBytes,
        DateTime? LastSuccessfulBackupAtUtc,
        string LastBackupResult,
        DateTime CheckedAtUtc,
        string Message
    );
}
