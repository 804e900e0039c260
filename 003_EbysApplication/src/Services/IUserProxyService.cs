/*
 * Declares the operations on user proxy delegations. Delegators and delegatees are looked up by
 * user id, and approval and cancellation are addressed by proxy id.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IUserProxyService
{
    Task<UserProxyListDto>              CreateAsync(UserProxyCreateDto dto, Guid delegatorUserId, string createdBy);
    Task<IEnumerable<ActiveProxyContextDto>> GetActiveProxiesForDelegateeAsync(Guid delegateeUserId);
    Task<IEnumerable<UserProxyListDto>> GetMyDelegationsAsync(Guid delegatorUserId);
    Task                                ApproveAsync(Guid proxyId, string approvedBy);
    /// <summary>
    /// Cancel takes both the requesting user's id and the performer's name.
    /// </summary>
    Task                                CancelAsync(Guid proxyId, Guid requestedByUserId, string performedBy);
}
