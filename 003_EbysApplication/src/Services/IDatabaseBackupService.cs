/*
 * Records backup requests with the user and IP address, lists operations page by page or gets one
 * by id (null if none), and handles queued work through ProcessNextAsync, which returns a bool.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDatabaseBackupService
{
    Task<DatabaseBackupRequestResultDto> RequestAsync(Guid userId, string userName, string ipAddress, CancellationToken cancellationToken = default);
    Task<PagedDatabaseBackupsDto> GetOperationsAsync(int page, int pageSize, CancellationToken cancellationToken = default);
    Task<DatabaseBackupOperationDto?> GetOperationAsync(Guid id, CancellationToken cancellationToken = default);
    Task<bool> ProcessNextAsync(CancellationToken cancellationToken = default);
}
