using MediatR;
using Ebys.Application.DTOs;
using UserProxyRepositoryEntity = Ebys.Domain.Entities.UserProxy;
using Ebys.Application.InterfaceAdapters.Repositories;
using Ebys.Application.InterfaceAdapters.Requests;

namespace Ebys.Application.InterfaceAdapters.Commands
{
    /// <summary>
    /// Handles <see cref="CreateUserProxyCommand"/>: stores a new, not yet approved, active proxy
    /// and returns it as the by-id query shows it. The overlap rule is the command validator's.
    /// </summary>
    public class CreateUserProxyCommandHandler
        : IRequestHandler<CreateUserProxyCommand, UserProxyDto>
    {
        private readonly IGenericRepository<UserProxyRepositoryEntity> _repository;
        private readonly ISender _sender;

        public CreateUserProxyCommandHandler(
            IGenericRepository<UserProxyRepositoryEntity> repository,
            ISender sender)
        {
            _repository = repository;
            _sender = sender;
        }

        public async Task<UserProxyDto> Handle(
            CreateUserProxyCommand request,
            CancellationToken cancellationToken)
        {
            var proxy = new UserProxyRepositoryEntity
            {
                DelegatorUserId = request.DelegatorUserId,
                DelegateeUserId = request.DelegateeUserId,
                // The delegator's position is the one assignment the proxy is limited to.
                DelegatedUserPositionId = request.DelegatorPositionId,
                StartDate = request.StartDate,
                EndDate = request.EndDate,
                Reason = request.Reason.Trim(),
                InboxAccessType = request.InboxAccessType,
                ApprovalDocumentId = request.ApprovalDocumentId,
                IsApproved = false,
                IsActive = true,
                CreatedBy = UserProxyCommandActor.GetName(request.User)
            };

            await _repository.AddAsync(proxy, cancellationToken);
            await _repository.SaveChangesAsync(cancellationToken);

            return await _sender.Send(new GetUserProxyByIdQuery(proxy.Id), cancellationToken)
                ?? throw new InvalidOperationException("Vekalet kaydı bulunamadı.");
        }
    }
}
