/*
 * Declares reads of server resource status and of usage for each disk.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ISystemMonitoringService
{
    Task<ServerResourceStatusDto> GetServerStatusAsync(CancellationToken cancellationToken = default);

    Task<IReadOnlyList<DiskUsageDto>> GetDiskStatusAsync(CancellationToken cancellationToken = default);
}
