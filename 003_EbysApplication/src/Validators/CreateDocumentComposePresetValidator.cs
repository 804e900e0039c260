/*
 * Requires a new compose preset to have a name of up to 150 characters and a subject of up to 500.
 */
using Ebys.Application.DTOs;
using FluentValidation;

namespace Ebys.Application.Validators;

public class CreateDocumentComposePresetValidator : AbstractValidator<CreateDocumentComposePresetDto>
{
    public CreateDocumentComposePresetValidator()
    {
        // WithMessage covers only the NotEmpty check before it, so a name that is too long gets
        // FluentValidation's default message.
        RuleFor(x => x.Name)
            .NotEmpty()
            .WithMessage("Preset adı zorunludur.")
            .MaximumLength(150);

        RuleFor(x => x.Subject)
            .NotEmpty()
            .WithMessage("Konu zorunludur.")
            .MaximumLength(500);
    }
}
