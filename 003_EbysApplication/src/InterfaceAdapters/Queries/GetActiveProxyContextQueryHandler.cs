/*
 * Finds the approved, active proxy that covers a delegatee at the current moment and turns it into
 * an ActiveProxyContextDto. It reads the time from the injected clock and asks the generic
 * repository for one UserProxy with its delegator and the delegator's title loaded. It returns
 * null when nothing matches. Missing delegator data becomes the text "Unknown" instead of causing
 * an error.
 */
using MediatR;
using Ebys.Application.DTOs;
using UserProxyRepositoryEntity = Ebys.Domain.Entities.UserProxy;
using Ebys.Application.InterfaceAdapters.Repositories;
using Ebys.Application.InterfaceAdapters.Requests;
using Ebys.Application.Services;

namespace Ebys.Application.InterfaceAdapters.Queries
{
    /// <summary>
    /// Handles <see cref="GetActiveProxyContextQuery"/>.
    /// Queries for a proxy record where:
    ///   <c>IsApproved == true</c>, <c>IsActive == true</c>,
    ///   <c>DelegateeUserId == request.DelegateeUserId</c>,
    ///   <c>StartDate &lt;= now</c>, and <c>EndDate &gt;= now</c>.
    /// Returns <c>null</c> when no matching proxy exists.
    /// </summary>
    public class GetActiveProxyContextQueryHandler
        : IRequestHandler<GetActiveProxyContextQuery, ActiveProxyContextDto?>
    {
        private readonly IGenericRepository<UserProxyRepositoryEntity> _repository;
        private readonly IClock _clock;

        public GetActiveProxyContextQueryHandler(
            IGenericRepository<UserProxyRepositoryEntity> repository,
            IClock clock)
        {
            _repository = repository;
            _clock = clock;
        }

        public async Task<ActiveProxyContextDto?> Handle(
            GetActiveProxyContextQuery request,
            CancellationToken cancellationToken)
        {
            // Time is read once so both window bounds compare against the same instant. Both
            // bounds are inclusive, so a proxy whose EndDate equals now still matches.
            var now = _clock.UtcNow;

            // The include list loads the delegator and the delegator's title, which the mapping
            // below reads.
            var proxy = await _repository.GetAsync(
                x => x.IsApproved
                     && x.IsActive
                     && x.DelegateeUserId == request.DelegateeUserId
                     && x.StartDate <= now
                     && x.EndDate >= now,
                includeProperties: "DelegatorUser,DelegatorUser.Title");

            // If no approved proxy covers the current instant, the caller gets null, not an
            // exception.
            if (proxy is null)
                return null;

            // DelegatedUserPositionId is not positional, so it is copied in the initializer.
            return new ActiveProxyContextDto(
                ProxyId: proxy.Id,
                DelegatorUserId: proxy.DelegatorUserId,
                DelegatorDisplayName: proxy.DelegatorUser?.FullName ?? "Unknown",
                DelegatorTitle: proxy.DelegatorUser?.Title?.Name ?? "Unknown",
                StartDate: proxy.StartDate,
                EndDate: proxy.EndDate)
            {
                DelegatedUserPositionId = proxy.DelegatedUserPositionId
            };
        }
    }
}
