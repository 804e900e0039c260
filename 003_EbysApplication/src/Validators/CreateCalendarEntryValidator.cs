/*
 * Validates a new calendar entry request field by field, with each rule reporting its own error.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;
using FluentValidation;

namespace Ebys.Application.Validators
{
    public class CreateCalendarEntryValidator : AbstractValidator<CreateCalendarEntryDto>
    {
        public CreateCalendarEntryValidator()
        {
            RuleFor(x => x.Title).NotEmpty().WithMessage("Görev başlığı zorunludur.").MaximumLength(200);
            // The When guard skips whitespace-only text, and null already passes MaximumLength.
            RuleFor(x => x.Description).MaximumLength(2000).When(x => !string.IsNullOrWhiteSpace(x.Description));
            RuleFor(x => x.EntryDate).NotEmpty().WithMessage("Tarih zorunludur.");
            RuleFor(x => x.Color).MaximumLength(32).When(x => !string.IsNullOrWhiteSpace(x.Color));
            // IsInEnum rejects values cast from integers that match no declared enum member.
            RuleFor(x => x.Scope).IsInEnum();
        }
    }
}
