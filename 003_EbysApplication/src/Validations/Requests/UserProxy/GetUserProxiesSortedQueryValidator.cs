/*
 * Validates the sorted proxy query. The user id must not be Guid.Empty, and sort field and sort
 * order, when not null, must equal one of the listed values.
 */
using FluentValidation;
using Ebys.Application.InterfaceAdapters.Requests;

namespace Ebys.Application.Validations.Requests.UserProxy
{
    public class GetUserProxiesSortedQueryValidator : AbstractValidator<GetUserProxiesSortedQuery>
    {
        public GetUserProxiesSortedQueryValidator()
        {
            RuleFor(x => x.UserId).NotEmpty();

            // The comparison is exact and case-sensitive, so "startdate" or "ASC" fail.
            RuleFor(x => x.SortField)
                .Must(f => f == null || f == "StartDate" || f == "EndDate" || f == "CreatedDate")
                .When(x => x.SortField != null);

            RuleFor(x => x.SortOrder)
                .Must(o => o == null || o == "asc" || o == "desc")
                .When(x => x.SortOrder != null);
        }
    }
}
