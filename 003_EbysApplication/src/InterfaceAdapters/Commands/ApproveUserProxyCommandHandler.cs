/*
 * Marks a user proxy approved by the signed-in user: it reads the approver's id from the command's
 * ClaimsPrincipal, loads the proxy, refuses one already approved, stamps the approver and the
 * approval and update times, and saves.
 */
using MediatR;
using UserProxyRepositoryEntity = Ebys.Domain.Entities.UserProxy;
using Ebys.Application.InterfaceAdapters.Repositories;
using Ebys.Application.InterfaceAdapters.Requests;
using Ebys.Application.Services;

namespace Ebys.Application.InterfaceAdapters.Commands
{
    /// <summary>
    /// Handles <see cref="ApproveUserProxyCommand"/>: approves an active, not deleted proxy and
    /// records who approved it and when. Approving twice throws, as in UserProxyService.
    /// </summary>
    public class ApproveUserProxyCommandHandler
        : IRequestHandler<ApproveUserProxyCommand, Unit>
    {
        private readonly IGenericRepository<UserProxyRepositoryEntity> _repository;
        private readonly IClock _clock;

        public ApproveUserProxyCommandHandler(
            IGenericRepository<UserProxyRepositoryEntity> repository,
            IClock clock)
        {
            _repository = repository;
            _clock = clock;
        }

        public async Task<Unit> Handle(
            ApproveUserProxyCommand request,
            CancellationToken cancellationToken)
        {
            // A missing or non-Guid NameIdentifier claim throws before the proxy is read, so
            // nothing changes.
            var approverId = UserProxyCommandActor.GetUserId(request.User)
                ?? throw new UnauthorizedAccessException("Onaylayan kullanıcı belirlenemedi.");

            // An inactive proxy, including a soft-deleted one whose IsActive was cleared, is
            // reported as not found.
            var proxy = await _repository.GetAsync(
                x => x.Id == request.ProxyId && !x.IsDeleted && x.IsActive,
                cancellationToken: cancellationToken)
                ?? throw new InvalidOperationException("Vekalet kaydı bulunamadı.");

            if (proxy.IsApproved)
                throw new InvalidOperationException("Bu vekalet zaten onaylanmış.");

            // One clock read keeps ApprovalDate and UpdatedDate equal.
            var now = _clock.UtcNow;
            proxy.IsApproved = true;
            proxy.ApprovedByUserId = approverId;
            proxy.ApprovalDate = now;
            // UpdatedBy uses the identity name, falling back to the id claim and then an empty
            // string.
            proxy.UpdatedBy = UserProxyCommandActor.GetName(request.User);
            proxy.UpdatedDate = now;

            // The changes persist only once SaveChangesAsync runs.
            _repository.Update(proxy);
            await _repository.SaveChangesAsync(cancellationToken);
            return Unit.Value;
        }
    }
}
