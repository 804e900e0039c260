/*
 * Reports database status. The database name may come back null.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDatabaseMonitoringService
{
    Task<DatabaseStatusDto> GetStatusAsync(CancellationToken cancellationToken = default);
    Task<string?> GetDatabaseNameAsync(CancellationToken cancellationToken = default);
}
