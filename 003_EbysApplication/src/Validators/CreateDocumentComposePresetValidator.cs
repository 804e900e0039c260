using Ebys.Application.DTOs;
using FluentValidation;

namespace Ebys.Application.Validators;

public class CreateDocumentComposePresetValidator : AbstractValidator<CreateDocumentComposePresetDto>
{
    /// <summary>
    /// Names are capped at 150 characters and subjects at 500, the same subject limit as documents.
    /// </summary>
    public CreateDocumentComposePresetValidator()
    {
        RuleFor(x => x.Name)
            .NotEmpty()
            .MaximumLength(150)
            .WithMessage("Preset adı zorunludur.");

        RuleFor(x => x.Subject)
            .NotEmpty()
            .MaximumLength(500)
            .WithMessage("Konu zorunludur.");
    }
}
