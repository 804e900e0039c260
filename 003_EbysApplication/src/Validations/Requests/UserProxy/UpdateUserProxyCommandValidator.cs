/*
 * Validates UpdateUserProxyCommand with the shared overlap rule. It also requires the id to be
 * non-empty and to name an existing UserProxy row, which it looks up through the DbContext.
 */
using FluentValidation;
using Microsoft.EntityFrameworkCore;
using Ebys.Application.InterfaceAdapters.Requests;

namespace Ebys.Application.Validations.Requests.UserProxy
{
    public class UpdateUserProxyCommandValidator : AbstractValidator<UpdateUserProxyCommand>
    {
        public UpdateUserProxyCommandValidator(DbContext context)
        {
            Include(new UserProxyCommandBaseValidator<UpdateUserProxyCommand>(context));

            RuleFor(x => x.Id)
                .NotEmpty().WithMessage("Proxy ID is required for update.")
                .MustAsync((id, ct) => context.Set<Ebys.Domain.Entities.UserProxy>().AnyAsync(p => p.Id == id, ct))
                .WithMessage("The specified proxy record does not exist.");
        }
    }
}
