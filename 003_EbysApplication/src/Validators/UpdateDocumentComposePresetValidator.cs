/*
 * Requires a non-empty Id, a name of up to 150 characters and a subject of up to 500. Unlike
 * creation, every failure here uses FluentValidation's default messages.
 */
using Ebys.Application.DTOs;
using FluentValidation;

namespace Ebys.Application.Validators;

public class UpdateDocumentComposePresetValidator : AbstractValidator<UpdateDocumentComposePresetDto>
{
    public UpdateDocumentComposePresetValidator()
    {
        RuleFor(x => x.Id)
            .NotEmpty();

        RuleFor(x => x.Name)
            .NotEmpty()
            .MaximumLength(150);

        RuleFor(x => x.Subject)
            .NotEmpty()
            .MaximumLength(500);
    }
}
