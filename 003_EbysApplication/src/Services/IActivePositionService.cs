/*
 * Works out the position a user acts in. It finds a per-user default, which may be absent, lists
 * the positions a real user can switch to, and checks one switch. ResolveAsync builds the full
 * context from the real user and the effective user, an optional position, an optional proxy and a
 * context stamp. Resource grants are read per user position.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IActivePositionService
{
    Task<Guid?> ResolveDefaultAsync(Guid userId, CancellationToken cancellationToken = default);

    Task<IReadOnlyList<PositionSwitchOptionDto>> GetSelectableAsync(
        Guid realUserId, CancellationToken cancellationToken = default);

    Task<PositionContextDto> ResolveAsync(
        Guid realUserId, Guid effectiveUserId, Guid? userPositionId, Guid? proxyId, string contextStamp,
        CancellationToken cancellationToken = default);

    Task<bool> CanSwitchAsync(Guid realUserId, Guid userPositionId, CancellationToken cancellationToken = default);

    Task<PositionResourceGrantDto> GetResourceGrantsAsync(
        Guid userPositionId, CancellationToken cancellationToken = default);
}
