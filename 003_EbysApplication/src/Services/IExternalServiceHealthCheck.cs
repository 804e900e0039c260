/*
 * Declares one health check, identified by ServiceKey and DisplayName, that returns a result DTO
 * asynchronously.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IExternalServiceHealthCheck
{
    string ServiceKey { get; }
    string DisplayName { get; }
    Task<ServiceHealthResultDto> CheckAsync(CancellationToken cancellationToken = default);
}
