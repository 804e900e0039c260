using MediatR;
using UserProxyRepositoryEntity = Ebys.Domain.Entities.UserProxy;
using Ebys.Application.InterfaceAdapters.Repositories;
using Ebys.Application.InterfaceAdapters.Requests;
using Ebys.Application.Services;

namespace Ebys.Application.InterfaceAdapters.Commands
{
    /// <summary>
    /// Handles <see cref="DeleteUserProxyCommand"/>: soft-deletes the proxy (IsDeleted set,
    /// IsActive cleared). The list queries still list it, as inactive; the by-id and active-context
    /// queries and the overlap rule no longer see it.
    /// </summary>
    public class DeleteUserProxyCommandHandler
        : IRequestHandler<DeleteUserProxyCommand, Unit>
    {
        private readonly IGenericRepository<UserProxyRepositoryEntity> _repository;
        private readonly IClock _clock;

        public DeleteUserProxyCommandHandler(
            IGenericRepository<UserProxyRepositoryEntity> repository,
            IClock clock)
        {
            _repository = repository;
            _clock = clock;
        }

        public async Task<Unit> Handle(
            DeleteUserProxyCommand request,
            CancellationToken cancellationToken)
        {
            var proxy = await _repository.GetAsync(
                x => x.Id == request.ProxyId && !x.IsDeleted,
                cancellationToken: cancellationToken)
                ?? throw new InvalidOperationException("Vekalet kaydı bulunamadı.");

            proxy.IsDeleted = true;
            proxy.IsActive = false;
            proxy.UpdatedBy = UserProxyCommandActor.GetName(request.User);
            proxy.UpdatedDate = _clock.UtcNow;

            _repository.Update(proxy);
            await _repository.SaveChangesAsync(cancellationToken);
            return Unit.Value;
        }
    }
}
