/*
 * Declares running all service health checks; forceRefresh defaults to false.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IServiceHealthCheckService
{
    Task<IReadOnlyList<ServiceHealthResultDto>> CheckAllAsync(
        bool forceRefresh = false,
        CancellationToken cancellationToken = default);
}
