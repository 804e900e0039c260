/*
 * Validates a form template update. The id, name, DOCX template path and original file name are
 * required, text fields have length caps, and the field list must be non-empty, uniquely keyed and
 * valid item by item.
 */
using Ebys.Application.DTOs;
using FluentValidation;
using System.Linq;


namespace Ebys.Application.Validators
{
    public class UpdateFormTemplateValidator : AbstractValidator<UpdateFormTemplateDto>
    {
        public UpdateFormTemplateValidator()
        {
            RuleFor(x => x.Id).NotEmpty();
            RuleFor(x => x.Name).NotEmpty().WithMessage("Form şablonu adı zorunludur.").MaximumLength(150);
            RuleFor(x => x.Description).MaximumLength(500).When(x => !string.IsNullOrWhiteSpace(x.Description));
            RuleFor(x => x.TemplateFilePath).NotEmpty().WithMessage("Şablon DOCX dosyası zorunludur.");
            RuleFor(x => x.TemplateOriginalFileName).NotEmpty().MaximumLength(255);
            RuleFor(x => x.DefaultSubject).MaximumLength(500).When(x => !string.IsNullOrWhiteSpace(x.DefaultSubject));

            RuleFor(x => x.Fields)
                .Must(x => x != null && x.Any())
                .WithMessage("En az bir dinamik alan bulunmalıdır.");

            // Reuses the predicate from CreateFormTemplateValidator, so create and update apply
            // the same key check. This rule still runs when the non-empty check above fails.
            RuleFor(x => x.Fields)
                .Must(CreateFormTemplateValidator.HaveUniqueFieldKeys)
                .WithMessage("Alan anahtarları benzersiz olmalıdır.");

            RuleForEach(x => x.Fields)
                .SetValidator(new EditableFormTemplateFieldValidator());
        }
    }
}
