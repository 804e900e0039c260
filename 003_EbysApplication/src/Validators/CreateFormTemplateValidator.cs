using Ebys.Application.DTOs;
using FluentValidation;

namespace Ebys.Application.Validators;

/// <summary>
/// Same rules as UpdateFormTemplateValidator without the Id; the field-key uniqueness check is
/// shared with it.
/// </summary>
public class CreateFormTemplateValidator : AbstractValidator<CreateFormTemplateDto>
{
    public CreateFormTemplateValidator()
    {
        RuleFor(x => x.Name).NotEmpty().WithMessage("Form şablonu adı zorunludur.").MaximumLength(150);
        RuleFor(x => x.Description).MaximumLength(500).When(x => !string.IsNullOrWhiteSpace(x.Description));
        RuleFor(x => x.TemplateFilePath).NotEmpty().WithMessage("Şablon DOCX dosyası zorunludur.");
        RuleFor(x => x.TemplateOriginalFileName).NotEmpty().MaximumLength(255);
        RuleFor(x => x.DefaultSubject).MaximumLength(500).When(x => !string.IsNullOrWhiteSpace(x.DefaultSubject));

        RuleFor(x => x.Fields)
            .Must(x => x != null && x.Any())
            .WithMessage("En az bir dinamik alan bulunmalıdır.");

        RuleFor(x => x.Fields)
            .Must(HaveUniqueFieldKeys)
            .WithMessage("Alan anahtarları benzersiz olmalıdır.");

        RuleForEach(x => x.Fields)
            .SetValidator(new EditableFormTemplateFieldValidator());
    }

    /// <summary>
    /// Keys are compared trimmed and case-insensitively; blank keys are left to the field
    /// validator, and a null list passes here.
    /// </summary>
    public static bool HaveUniqueFieldKeys(IEnumerable<EditableFormTemplateFieldDto>? fields)
    {
        if (fields is null) return true;
        var keys = fields
            .Where(x => x is not null && !string.IsNullOrWhiteSpace(x.Key))
            .Select(x => x.Key.Trim())
            .ToList();
        return keys.Distinct(StringComparer.OrdinalIgnoreCase).Count() == keys.Count;
    }
}
