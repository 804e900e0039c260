/*
 * Declares access to the current user's actor context.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IUserActorService
{
    Task<UserActorContextDto> GetCurrentAsync(CancellationToken cancellationToken = default);
}
