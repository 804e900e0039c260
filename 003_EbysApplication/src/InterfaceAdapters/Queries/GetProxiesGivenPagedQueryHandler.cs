/*
 * Read handlers for proxy records, one paged list handler per scope and one handler that loads by
 * id. The three paged handlers share one shape. Each passes the request's filter, sort, page
 * values and pagination switch to GetListWithPagingAsync, together with a predicate that sets the
 * scope: delegator, delegatee, or none. Each then projects the entities into UserProxyListDto and
 * builds a new PagedList from the repository's count and page values. The by-id handler loads one
 * non-deleted record and maps it to the fuller UserProxyDto. None of them change data.
 */
using MediatR;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using UserProxyRepositoryEntity = Ebys.Domain.Entities.UserProxy;
using Ebys.Application.Common.Wrappers;
using Ebys.Application.InterfaceAdapters.Repositories;
using Ebys.Application.InterfaceAdapters.Requests;

namespace Ebys.Application.InterfaceAdapters.Queries
{
    /// <summary>
    /// Handles <see cref="GetProxiesGivenPagedQuery"/>.
    /// Filters proxies by <c>DelegatorUserId == request.DelegatorUserId</c> (proxies the user
    /// has granted to others), then applies search filter, sort, and pagination.
    /// </summary>
    public class GetProxiesGivenPagedQueryHandler
        : IRequestHandler<GetProxiesGivenPagedQuery, PagedList<UserProxyListDto>>
    {
        private readonly IGenericRepository<UserProxyRepositoryEntity> _repository;

        public GetProxiesGivenPagedQueryHandler(
            IGenericRepository<UserProxyRepositoryEntity> repository)
        {
            _repository = repository;
        }

        public async Task<PagedList<UserProxyListDto>> Handle(
            GetProxiesGivenPagedQuery request,
            CancellationToken cancellationToken)
        {
            // Filter, sort and paging come straight from the request. The predicate is applied on
            // top of them and keeps only proxies this user granted as delegator. The includes load
            // both users, the delegatee's title and the approval document for the projection
            // below.
            var result = await _repository.GetListWithPagingAsync(
                filter: request.Filter,
                sort: request.Sort,
                pageNumber: request.PageNumber,
                pageSize: request.PageSize,
                usePagination: request.UsePagination,
                predicate: x => x.DelegatorUserId == request.DelegatorUserId,
                includeProperties: "DelegatorUser,DelegateeUser,DelegateeUser.Title,ApprovalDocument",
                cancellationToken: cancellationToken);

            // Related users may not be loaded, so names fall back to "Unknown" and the delegatee
            // title stays null. DelegateeUserId and DelegatedUserPositionId go in the initializer
            // because they are not positional parameters.
            var dtos = result.Items.Select(p => new UserProxyListDto(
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

            // Total count, page number and page size come from the repository result, not from the
            // request, so the page metadata matches what the repository reported.
            return new PagedList<UserProxyListDto>(dtos, result.TotalCount, result.PageNumber, result.PageSize);
        }
    }


    /// <summary>
    /// Handles <see cref="GetProxiesReceivedPagedQuery"/>.
    /// Filters proxies by <c>DelegateeUserId == request.DelegateeUserId</c> (proxies other users
    /// have granted to this user), then applies search filter, sort, and pagination.
    /// </summary>
    public class GetProxiesReceivedPagedQueryHandler
        : IRequestHandler<GetProxiesReceivedPagedQuery, PagedList<UserProxyListDto>>
    {
        private readonly IGenericRepository<UserProxyRepositoryEntity> _repository;

        public GetProxiesReceivedPagedQueryHandler(
            IGenericRepository<UserProxyRepositoryEntity> repository)
        {
            _repository = repository;
        }

        public async Task<PagedList<UserProxyListDto>> Handle(
            GetProxiesReceivedPagedQuery request,
            CancellationToken cancellationToken)
        {
            // Same call as the given-proxies handler except for the predicate, which keeps proxies
            // where this user is the delegatee.
            var result = await _repository.GetListWithPagingAsync(
                filter: request.Filter,
                sort: request.Sort,
                pageNumber: request.PageNumber,
                pageSize: request.PageSize,
                usePagination: request.UsePagination,
                predicate: x => x.DelegateeUserId == request.DelegateeUserId,
                includeProperties: "DelegatorUser,DelegateeUser,DelegateeUser.Title,ApprovalDocument",
                cancellationToken: cancellationToken);

            // Same projection as the given-proxies handler. A change to UserProxyListDto's
            // positional constructor has to be made in every copy of this mapping.
            var dtos = result.Items.Select(p => new UserProxyListDto(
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

            return new PagedList<UserProxyListDto>(dtos, result.TotalCount, result.PageNumber, result.PageSize);
        }
    }

    /// <summary>
    /// Lists proxies across all users. It makes the same repository call and projection as the two
    /// scoped handlers, but with no scoping predicate, so only the request's filter narrows the
    /// result.
    /// </summary>
    public class GetAllUserProxiesPagedQueryHandler : IRequestHandler<GetAllUserProxiesPagedQuery, PagedList<UserProxyListDto>>
    {
        private readonly IGenericRepository<UserProxyRepositoryEntity> _repository;

        public GetAllUserProxiesPagedQueryHandler(IGenericRepository<UserProxyRepositoryEntity> repository)
        {
            _repository = repository;
        }

        public async Task<PagedList<UserProxyListDto>> Handle(GetAllUserProxiesPagedQuery request, CancellationToken cancellationToken)
        {
            // A null predicate leaves filtering to request.Filter alone. The includes match the
            // scoped handlers so the shared projection can read the same navigations.
            var pagedResult = await _repository.GetListWithPagingAsync(
                filter: request.Filter,
                sort: request.Sort,
                pageNumber: request.PageNumber,
                pageSize: request.PageSize,
                usePagination: request.UsePagination,
                predicate: null,
                includeProperties: "DelegatorUser,DelegateeUser,DelegateeUser.Title,ApprovalDocument",
                cancellationToken: cancellationToken);

            var dtos = pagedResult.Items.Select(p => new UserProxyListDto(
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

            return new PagedList<UserProxyListDto>(dtos, pagedResult.TotalCount, pagedResult.PageNumber, pagedResult.PageSize);
        }
    }

    /// <summary>
    /// Handles <see cref="GetUserProxyByIdQuery"/>.
    /// Returns the full details DTO of any single proxy by its unique ID.
    /// </summary>
    public class GetUserProxyByIdQueryHandler : IRequestHandler<GetUserProxyByIdQuery, UserProxyDto?>
    {
        private readonly IGenericRepository<UserProxyRepositoryEntity> _repository;

        public GetUserProxyByIdQueryHandler(IGenericRepository<UserProxyRepositoryEntity> repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// Unlike the list handlers, this lookup excludes soft-deleted rows explicitly and passes
        /// the cancellation token. The delegatee's title is not included because this mapping does
        /// not read it.
        /// </summary>
        public async Task<UserProxyDto?> Handle(GetUserProxyByIdQuery request, CancellationToken cancellationToken)
        {
            var p = await _repository.GetAsync(
                x => x.Id == request.ProxyId && !x.IsDeleted,
                includeProperties: "DelegatorUser,DelegateeUser,ApprovalDocument",
                cancellationToken: cancellationToken);

            // An unknown id or a soft-deleted record gives null.
            if (p == null) return null;

            // When a related user is not loaded, names fall back to "Unknown" and identity
            // references to an empty string. ApprovalDocumentNumber stays null without a loaded
            // document. The entity's UpdatedDate is exposed as LastUpdatedDate.
            return new UserProxyDto
            {
                Id = p.Id,
                DelegatorUserId = p.DelegatorUserId,
                DelegatorUserName = p.DelegatorUser?.FullName ?? "Unknown",
                DelegateeUserId = p.DelegateeUserId,
                DelegateeUserName = p.DelegateeUser?.FullName ?? "Unknown",
                DelegateeUserIdReference = p.DelegateeUser?.IdentityReferenceId ?? "",
                DelegatorUserIdReference = p.DelegatorUser?.IdentityReferenceId ?? "",
                DelegatorPositionId = p.DelegatorPositionId,
                DelegatedUserPositionId = p.DelegatedUserPositionId,
                StartDate = p.StartDate,
                EndDate = p.EndDate,
                Reason = p.Reason,
                InboxAccessType = p.InboxAccessType,
                IsApproved = p.IsApproved,
                ApprovedByUserId = p.ApprovedByUserId,
                ApprovalDate = p.ApprovalDate,
                ApprovalDocumentId = p.ApprovalDocumentId,
                ApprovalDocumentNumber = p.ApprovalDocument?.DocumentNumber,
                IsSystemProxy = p.IsSystemProxy,
                IsActive = p.IsActive,
                CreatedBy = p.CreatedBy,
                CreatedDate = p.CreatedDate,
                UpdatedBy = p.UpdatedBy,
                LastUpdatedDate = p.UpdatedDate
            };
        }
    }
}
