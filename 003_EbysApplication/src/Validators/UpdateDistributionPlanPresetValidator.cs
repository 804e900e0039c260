/*
 * Applies the same name and item rules as preset creation, and also requires a non-empty Id.
 */
using Ebys.Application.DTOs;
using FluentValidation;

namespace Ebys.Application.Validators;

public class UpdateDistributionPlanPresetValidator : AbstractValidator<UpdateDistributionPlanPresetDto>
{
    public UpdateDistributionPlanPresetValidator()
    {
        // NotEmpty rejects the default value of the Id's type.
        RuleFor(x => x.Id)
            .NotEmpty();
        RuleFor(x => x.Name)
            .NotEmpty()
            .MaximumLength(150);
        RuleFor(x => x.Items)
            .Must(x => x != null && x.Any())
            .WithMessage("En az bir dağıtım hedefi seçiniz.");
    }
}
