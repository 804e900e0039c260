/*
 * Returns the proxies in which one user is either the delegator or the delegatee, sorted by a
 * named field and direction, as an unpaged list. The repository comes in through the primary
 * constructor. Rows are fetched with GetListByPropertySortedAsync and mapped with the same
 * UserProxyListDto projection as the paged handlers.
 */
using MediatR;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using UserProxyRepositoryEntity = Ebys.Domain.Entities.UserProxy;
using Ebys.Application.InterfaceAdapters.Repositories;
using Ebys.Application.InterfaceAdapters.Requests;

namespace Ebys.Application.InterfaceAdapters.Queries
{
    public class GetUserProxiesSortedQueryHandler(
    IGenericRepository<UserProxyRepositoryEntity> repository
) : IRequestHandler<GetUserProxiesSortedQuery, List<UserProxyListDto>>
    {
        /// <summary>
        /// Sort field and order are passed through as strings. The request validator limits
        /// non-null values to StartDate, EndDate or CreatedDate and asc or desc, and the
        /// parameterless request defaults to CreatedDate descending.
        /// </summary>
        public async Task<List<UserProxyListDto>> Handle(GetUserProxiesSortedQuery request, CancellationToken cancellationToken)
        {
            // Proxies where the user is either the delegator or the delegatee
            var proxies = await repository.GetListByPropertySortedAsync(
                predicate: x => x.DelegatorUserId == request.UserId || x.DelegateeUserId == request.UserId,
                includeProperties: "DelegatorUser,DelegateeUser,DelegateeUser.Title,ApprovalDocument",
                sortField: request.SortField,
                sortOrder: request.SortOrder,
                cancellationToken: cancellationToken);

            // The predicate is an OR over one row, so a proxy where the user is on both sides
            // appears once.
            return proxies.Select(p => new UserProxyListDto(
                p.Id,
                p.DelegatorUser?.FullName ?? "Unknown",
                p.DelegateeUser?.FullName ?? "Unknown",
                p.DelegateeUser?.Title?.Name,
                p.StartDate,
                p.EndDate,
                p.Reason,
                p.InboxAccessType,
                p.IsApproved,
                p.IsActive,
                p.ApprovalDocumentId)
            {
                DelegateeUserId = p.DelegateeUserId,
                DelegatedUserPositionId = p.DelegatedUserPositionId
            }).ToList();
        }
    }
}
