/*
 * Runs one backup operation entity and returns an execution result.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDatabaseBackupExecutor
{
    Task<DatabaseBackupExecutionResult> ExecuteAsync(
        Ebys.Domain.Entities.DatabaseBackupOperation operation,
        CancellationToken cancellationToken = default);
}
