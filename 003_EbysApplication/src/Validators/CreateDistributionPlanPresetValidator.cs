/*
 * Accepts a new distribution plan preset only if its name is non-empty and at most 150 characters
 * and its item list has at least one entry.
 */
using Ebys.Application.DTOs;
using FluentValidation;

namespace Ebys.Application.Validators;

public class CreateDistributionPlanPresetValidator : AbstractValidator<CreateDistributionPlanPresetDto>
{
    public CreateDistributionPlanPresetValidator()
    {
        RuleFor(x => x.Name)
            .NotEmpty()
            .MaximumLength(150);
        // A null list fails here instead of throwing, because the null check runs before Any.
        RuleFor(x => x.Items)
            .Must(x => x != null && x.Any())
            .WithMessage("En az bir dağıtım hedefi seçiniz.");
    }
}
