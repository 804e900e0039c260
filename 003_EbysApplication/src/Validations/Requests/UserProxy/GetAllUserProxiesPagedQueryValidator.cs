/*
 * Checks paging input for the all-proxies query: the page number must be at least 1 and the page
 * size between 1 and 100 inclusive.
 */
using FluentValidation;
using Ebys.Application.InterfaceAdapters.Requests;

namespace Ebys.Application.Validations.Requests.UserProxy
{
    public class GetAllUserProxiesPagedQueryValidator : AbstractValidator<GetAllUserProxiesPagedQuery>
    {
        public GetAllUserProxiesPagedQueryValidator()
        {
            RuleFor(x => x.PageNumber).GreaterThan(0);
            RuleFor(x => x.PageSize).InclusiveBetween(1, 100);
        }
    }
}
