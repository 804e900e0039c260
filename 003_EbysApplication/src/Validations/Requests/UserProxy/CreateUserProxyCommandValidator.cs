/*
 * Validates CreateUserProxyCommand by including the shared overlap rule from
 * UserProxyCommandBaseValidator, which queries the injected DbContext. It adds no rules of its
 * own.
 */
using FluentValidation;
using Microsoft.EntityFrameworkCore;
using Ebys.Application.InterfaceAdapters.Requests;

namespace Ebys.Application.Validations.Requests.UserProxy
{
    public class CreateUserProxyCommandValidator : AbstractValidator<CreateUserProxyCommand>
    {
        public CreateUserProxyCommandValidator(DbContext context)
        {
            Include(new UserProxyCommandBaseValidator<CreateUserProxyCommand>(context));
        }
    }
}
