/*
 * Validates an editable form template field, and through RuleForEach, each option it carries.
 * UpdateFormTemplateValidator applies this field validator to every field of a template.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;
using FluentValidation;
using System.Linq;

namespace Ebys.Application.Validators
{
    public class EditableFormTemplateFieldValidator : AbstractValidator<EditableFormTemplateFieldDto>
    {
        public EditableFormTemplateFieldValidator()
        {
            RuleFor(x => x.Key).NotEmpty().MaximumLength(120);
            RuleFor(x => x.Label).NotEmpty().MaximumLength(150);
            RuleFor(x => x.PlaceholderText).MaximumLength(150).When(x => !string.IsNullOrWhiteSpace(x.PlaceholderText));
            RuleFor(x => x.HelpText).MaximumLength(300).When(x => !string.IsNullOrWhiteSpace(x.HelpText));
            RuleFor(x => x.DefaultValue).MaximumLength(2000).When(x => !string.IsNullOrWhiteSpace(x.DefaultValue));

            // Applies only to Select fields: at least one option must have both a non-whitespace
            // value and label. For example, a Select whose only option has value " " and label "A"
            // fails here.
            RuleFor(x => x.Options)
                .Must(options => options.Any(option => !string.IsNullOrWhiteSpace(option.Value) && !string.IsNullOrWhiteSpace(option.Label)))
                .WithMessage("Seçim alanlarında en az bir seçenek bulunmalıdır.")
                .When(x => x.FieldType == FormFieldType.Select);

            // Runs for every field type, so options on non-Select fields still need a value and
            // label.
            RuleForEach(x => x.Options)
                .SetValidator(new EditableFormTemplateFieldOptionValidator());
        }
    }

    public class EditableFormTemplateFieldOptionValidator : AbstractValidator<EditableFormTemplateFieldOptionDto>
    {
        public EditableFormTemplateFieldOptionValidator()
        {
            RuleFor(x => x.Value).NotEmpty().MaximumLength(250);
            RuleFor(x => x.Label).NotEmpty().MaximumLength(250);
        }
    }
}
