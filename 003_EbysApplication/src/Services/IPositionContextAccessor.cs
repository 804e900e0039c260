/*
 * Declares access to the current request's position context, returned as a DTO.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IPositionContextAccessor
{
    Task<PositionContextDto> GetCurrentAsync(CancellationToken cancellationToken = default);
}
