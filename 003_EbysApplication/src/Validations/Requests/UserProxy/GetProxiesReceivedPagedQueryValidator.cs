/*
 * Rejects a received-proxies query whose delegatee id is Guid.Empty, whose page number is below 1,
 * or whose page size is outside 1 to 100. The two paging rules carry Turkish messages.
 */
using FluentValidation;
using Ebys.Application.InterfaceAdapters.Requests;

namespace Ebys.Application.Validations.Requests.UserProxy
{
    public class GetProxiesReceivedPagedQueryValidator : AbstractValidator<GetProxiesReceivedPagedQuery>
    {
        public GetProxiesReceivedPagedQueryValidator()
        {
            RuleFor(x => x.DelegateeUserId).NotEmpty();
            RuleFor(x => x.PageNumber).GreaterThan(0).WithMessage("Sayfa numarası 0'dan büyük olmalıdır.");
            RuleFor(x => x.PageSize).InclusiveBetween(1, 100).WithMessage("Sayfa boyutu 1 ile 100 arasında olmalıdır.");
        }
    }
}
