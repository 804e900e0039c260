/*
 * A shared rule that rejects a create or update proxy command whose date range overlaps an
 * approved, active, non-deleted proxy between the same two users, in either direction. The rule is
 * attached to the whole command and branches on its runtime type. The When guard skips every other
 * type. The overlap check runs as a no-tracking query on the DbContext, and an update excludes its
 * own record so it does not conflict with itself.
 */
using FluentValidation;
using Microsoft.EntityFrameworkCore;
using Ebys.Application.InterfaceAdapters.Requests;

namespace Ebys.Application.Validations.Requests.UserProxy
{
    public class UserProxyCommandBaseValidator<T> : AbstractValidator<T>
        where T : class
    {
        public UserProxyCommandBaseValidator(DbContext context)
        {
            RuleFor(x => x)
                .MustAsync(async (command, ct) =>
                {
                    if (command is CreateUserProxyCommand create)
                    {
                        return await HasNoOverlappingApprovedProxyAsync(context, create.DelegatorUserId, create.DelegateeUserId, create.StartDate, create.EndDate, null, ct);
                    }
                    else if (command is UpdateUserProxyCommand update)
                    {
                        return await HasNoOverlappingApprovedProxyAsync(context, update.DelegatorUserId, update.DelegateeUserId, update.StartDate, update.EndDate, update.Id, ct);
                    }
                    // Reached only for types other than the two commands, and those are already
                    // filtered out by the When guard, so the rule passes.
                    return true;
                })
                .WithMessage("Bu tarih aralığında kullanıcının zaten aktif bir vekâleti var.")
                .When(x => x is CreateUserProxyCommand or UpdateUserProxyCommand);
        }

        private async Task<bool> HasNoOverlappingApprovedProxyAsync(DbContext context, Guid delegatorUserId, Guid delegateeUserId, DateTime startDate, DateTime endDate, Guid? ignoreProxyId, CancellationToken ct)
        {
            var query = context.Set<Ebys.Domain.Entities.UserProxy>()
                .AsNoTracking()
                .Where(p => p.IsActive && !p.IsDeleted && p.IsApproved)
                .Where(p => (p.DelegatorUserId == delegatorUserId && p.DelegateeUserId == delegateeUserId) ||
                            (p.DelegatorUserId == delegateeUserId && p.DelegateeUserId == delegatorUserId))
                .Where(p =>
                    (startDate >= p.StartDate && startDate <= p.EndDate) ||
                    (endDate >= p.StartDate && endDate <= p.EndDate) ||
                    (startDate <= p.StartDate && endDate >= p.EndDate)
                );

            // Set only for updates, so the record being edited is not compared against itself.
            if (ignoreProxyId.HasValue)
            {
                query = query.Where(p => p.Id != ignoreProxyId.Value);
            }

            // Valid when no conflicting row exists.
            return !await query.AnyAsync(ct);
        }
    }
}
