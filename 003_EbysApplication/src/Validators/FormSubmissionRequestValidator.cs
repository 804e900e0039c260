using Ebys.Application.DTOs;
using FluentValidation;

namespace Ebys.Application.Validators
{
    public class FormSubmissionRequestValidator : AbstractValidator<FormSubmissionRequestDto>
    {
        public FormSubmissionRequestValidator()
        {
            // NotEmpty also rejects the type's default value, so an unset template id fails.
            RuleFor(x => x.FormTemplateId).NotEmpty();
            RuleFor(x => x.Title).NotEmpty().MaximumLength(500).WithMessage("Başlık zorunludur.");
            RuleFor(x => x.Subject).NotEmpty().MaximumLength(500).WithMessage("Konu zorunludur.");
            // A letterhead must be chosen. NotNull rejects only a missing value, not a default
            // one.
            RuleFor(x => x.LetterheadId).NotNull().WithMessage("Antet seçiniz.");
        }
    }
}
