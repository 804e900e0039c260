/*
 * Edits a user proxy: it loads the record unless soft-deleted, overwrites the delegator,
 * delegatee, position, period, trimmed reason, inbox access and approval document, stamps who
 * updated it and when, saves, then returns the record through GetUserProxyByIdQuery sent via
 * MediatR.
 */
using MediatR;
using Ebys.Application.DTOs;
using UserProxyRepositoryEntity = Ebys.Domain.Entities.UserProxy;
using Ebys.Application.InterfaceAdapters.Repositories;
using Ebys.Application.InterfaceAdapters.Requests;
using Ebys.Application.Services;

namespace Ebys.Application.InterfaceAdapters.Commands
{
    /// <summary>
    /// Handles <see cref="UpdateUserProxyCommand"/>: overwrites the mutable fields of a proxy that
    /// is not deleted and returns it as the by-id query shows it. Approval is left as it is.
    /// </summary>
    public class UpdateUserProxyCommandHandler
        : IRequestHandler<UpdateUserProxyCommand, UserProxyDto>
    {
        private readonly IGenericRepository<UserProxyRepositoryEntity> _repository;
        private readonly ISender _sender;
        private readonly IClock _clock;

        public UpdateUserProxyCommandHandler(
            IGenericRepository<UserProxyRepositoryEntity> repository,
            ISender sender,
            IClock clock)
        {
            _repository = repository;
            _sender = sender;
            _clock = clock;
        }

        public async Task<UserProxyDto> Handle(
            UpdateUserProxyCommand request,
            CancellationToken cancellationToken)
        {
            // Unlike approval, there is no IsActive condition here, so an inactive but not deleted
            // proxy can still be edited.
            var proxy = await _repository.GetAsync(
                x => x.Id == request.Id && !x.IsDeleted,
                cancellationToken: cancellationToken)
                ?? throw new InvalidOperationException("Vekalet kaydı bulunamadı.");

            proxy.DelegatorUserId = request.DelegatorUserId;
            proxy.DelegateeUserId = request.DelegateeUserId;
            // As in the create handler, the command's DelegatorPositionId is stored as
            // DelegatedUserPositionId.
            proxy.DelegatedUserPositionId = request.DelegatorPositionId;
            proxy.StartDate = request.StartDate;
            proxy.EndDate = request.EndDate;
            proxy.Reason = request.Reason.Trim();
            proxy.InboxAccessType = request.InboxAccessType;
            proxy.ApprovalDocumentId = request.ApprovalDocumentId;
            // CreatedBy stays as it was; only the updater name and time change.
            proxy.UpdatedBy = UserProxyCommandActor.GetName(request.User);
            proxy.UpdatedDate = _clock.UtcNow;

            _repository.Update(proxy);
            await _repository.SaveChangesAsync(cancellationToken);

            // The query is sent after the save, so it reads the stored changes; a null result
            // throws.
            return await _sender.Send(new GetUserProxyByIdQuery(proxy.Id), cancellationToken)
                ?? throw new InvalidOperationException("Vekalet kaydı bulunamadı.");
        }
    }
}
