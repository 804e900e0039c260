using MediatR;
using System.Security.Claims;
using Ebys.Application.DTOs;
using Ebys.Application.Common.Wrappers;
using Ebys.Domain.Entities;

namespace Ebys.Application.InterfaceAdapters.Requests
{
    // ── Read-only queries ────────────────────────────────────────────────

    public record GetUserProxiesSortedQuery(Guid UserId, string SortField, string SortOrder) : IRequest<List<UserProxyListDto>>
    {
        /// <summary>
        /// The parameterless constructor defaults to newest-created first; Guid.Empty as UserId
        /// fails the sorted-query validator's NotEmpty rule, so a caller must set UserId.
        /// </summary>
        public GetUserProxiesSortedQuery() : this(Guid.Empty, "CreatedDate", "desc") { }
    }


    /// <summary>
    /// Returns the paginated list of proxies where the given user is the <b>delegator</b>
    /// (i.e. proxies the user has granted to others), with optional search filters.
    /// </summary>
    public record GetProxiesGivenPagedQuery(
        Guid DelegatorUserId,
        FilterCondition? Filter = null,
        SortDescriptor? Sort = null,
        int PageNumber = 1,
        int PageSize = 10,
        bool UsePagination = false)
        : IRequest<PagedList<UserProxyListDto>>;


    /// <summary>
    /// Returns the paginated list of proxies where the given user is the <b>delegatee</b>
    /// (i.e. proxies other users have granted to this user), with optional search filters.
    /// </summary>
    public record GetProxiesReceivedPagedQuery(
        Guid DelegateeUserId,
        FilterCondition? Filter = null,
        SortDescriptor? Sort = null,
        int PageNumber = 1,
        int PageSize = 10,
        bool UsePagination = false)
        : IRequest<PagedList<UserProxyListDto>>;


    /// <summary>
    /// Returns every proxy regardless of delegator or delegatee, with optional filter, sort and
    /// paging. PageNumber must be positive and PageSize 1 to 100 per its validator.
    /// </summary>
    public record GetAllUserProxiesPagedQuery(
        FilterCondition? Filter = null,
        SortDescriptor? Sort = null,
        int PageNumber = 1,
        int PageSize = 10,
        bool UsePagination = false)
        : IRequest<PagedList<UserProxyListDto>>;


    /// <summary>
    /// Returns a single proxy record by its identifier.
    /// </summary>
    public record GetUserProxyByIdQuery(Guid ProxyId) : IRequest<UserProxyDto?>;


    /// <summary>
    /// Resolves the currently-active proxy context for a given delegatee and position,
    /// evaluated against the current <see cref="DateTime.UtcNow"/>.
    /// Used internally by the execution engine — not exposed as a direct API query.
    /// </summary>
    public record GetActiveProxyContextQuery(
        Guid DelegateeUserId,
        Guid? DelegateePositionId)
        : IRequest<ActiveProxyContextDto?>;


    // ── Mutating commands ────────────────────────────────────────────────

    /// <summary>
    /// Creates a new proxy delegation record after partial-overlap validation.
    /// </summary>
    public record CreateUserProxyCommand(
        Guid DelegatorUserId,
        Guid DelegateeUserId,
        Guid? DelegatorPositionId,
        DateTime StartDate,
        DateTime EndDate,
        string Reason,
        InboxAccessType InboxAccessType,
        Guid? ApprovalDocumentId,
        ClaimsPrincipal User)
        : IRequest<UserProxyDto>;


    /// <summary>
    /// Updates the mutable fields of an existing proxy record.
    /// </summary>
    public record UpdateUserProxyCommand(
        Guid Id,
        Guid DelegatorUserId,
        Guid DelegateeUserId,
        Guid? DelegatorPositionId,
        DateTime StartDate,
        DateTime EndDate,
        string Reason,
        InboxAccessType InboxAccessType,
        Guid? ApprovalDocumentId,
        ClaimsPrincipal User)
        : IRequest<UserProxyDto>;


    /// <summary>
    /// Soft-deletes a proxy record by setting <c>IsActive = false</c>.
    /// </summary>
    public record DeleteUserProxyCommand(
        Guid ProxyId,
        ClaimsPrincipal User)
        : IRequest<Unit>;


    /// <summary>
    /// Sets an existing active proxy to <c>IsApproved = true</c> and records the
    /// approving Yönetici's identity and timestamp.
    /// </summary>
    public record ApproveUserProxyCommand(
        Guid ProxyId,
        ClaimsPrincipal User)
        : IRequest<Unit>;
}
