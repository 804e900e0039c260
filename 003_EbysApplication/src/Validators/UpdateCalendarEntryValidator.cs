/*
 * Checks calendar entry updates: Id, title and date must be set, title, description and color have
 * length caps, and scope must be a defined enum member.
 */
using Ebys.Application.DTOs;
using FluentValidation;

namespace Ebys.Application.Validators;

public class UpdateCalendarEntryValidator : AbstractValidator<UpdateCalendarEntryDto>
{
    public UpdateCalendarEntryValidator()
    {
        RuleFor(x => x.Id).NotEmpty();

        RuleFor(x => x.Title)
            .NotEmpty()
            .WithMessage("Görev başlığı zorunludur.")
            .MaximumLength(200);

        RuleFor(x => x.Description)
            .MaximumLength(2000)
            .When(x => !string.IsNullOrWhiteSpace(x.Description));

        // NotEmpty fails when EntryDate equals its type's default value.
        RuleFor(x => x.EntryDate)
            .NotEmpty()
            .WithMessage("Tarih zorunludur.");

        RuleFor(x => x.Color)
            .MaximumLength(32)
            .When(x => !string.IsNullOrWhiteSpace(x.Color));

        RuleFor(x => x.Scope).IsInEnum();
    }
}
