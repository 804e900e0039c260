/*
 * Holds the result of a backup run: its file size in bytes, which may be null.
 */
namespace Ebys.Application.DTOs;

public record DatabaseBackupExecutionResult(long? FileSizeBytes);
