/*
 * Validates a form submission request: template, title and subject are required, with
 * 500-character caps on the text.
 */
using Ebys.Application.DTOs;
using FluentValidation;

namespace Ebys.Application.Validators
{
    public class FormSubmissionRequestValidator : AbstractValidator<FormSubmissionRequestDto>
    {
        public FormSubmissionRequestValidator()
        {
            RuleFor(x => x.FormTemplateId).NotEmpty();
            RuleFor(x => x.Title).NotEmpty().WithMessage("Başlık zorunludur.").MaximumLength(500);
            RuleFor(x => x.Subject).NotEmpty().WithMessage("Konu zorunludur.").MaximumLength(500);
            // NotNull rejects only a missing value, so any supplied letterhead id passes this
            // rule.
            RuleFor(x => x.LetterheadId).NotNull().WithMessage("Antet seçiniz.");
        }
    }
}
