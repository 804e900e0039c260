/*
 * Checks a letterhead update request with FluentValidation: the identifier, name and institution
 * code are required, the enum fields must hold defined values, the logo size is bounded, and the
 * optional text fields are length-capped.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;
using FluentValidation;

namespace Ebys.Application.Validators;

public class UpdateLetterheadValidator : AbstractValidator<UpdateLetterheadDto>
{
    public UpdateLetterheadValidator()
    {
        RuleFor(x => x.Id).NotEmpty();
        RuleFor(x => x.Name)
            .NotEmpty().WithMessage("Antet adı zorunludur.")
            .MaximumLength(150);
        RuleFor(x => x.TemplateType)
            .IsInEnum().WithMessage("Geçerli bir şablon tipi seçiniz.");
        RuleFor(x => x.LogoPosition)
            .IsInEnum().WithMessage("Geçerli bir logo konumu seçiniz.");
        // The bounds are inclusive, so 48 and 220 pass while 47 or 221 fail; width and height are
        // checked independently.
        RuleFor(x => x.LogoWidth)
            .InclusiveBetween(48, 220).WithMessage("Logo genişliği 48 ile 220 arasında olmalıdır.");
        RuleFor(x => x.LogoHeight)
            .InclusiveBetween(48, 220).WithMessage("Logo yüksekliği 48 ile 220 arasında olmalıdır.");
        // Optional lines are length-checked only when they contain non-whitespace text, so null,
        // empty or blank values always pass.
        RuleFor(x => x.Line1).MaximumLength(250).When(x => !string.IsNullOrWhiteSpace(x.Line1));
        RuleFor(x => x.Line2).MaximumLength(250).When(x => !string.IsNullOrWhiteSpace(x.Line2));
        RuleFor(x => x.Line3).MaximumLength(250).When(x => !string.IsNullOrWhiteSpace(x.Line3));
        RuleFor(x => x.InstitutionCode)
            .NotEmpty().WithMessage("Kurum kodu zorunludur.")
            .MaximumLength(30);
        RuleFor(x => x.FooterAddress).MaximumLength(500).When(x => !string.IsNullOrWhiteSpace(x.FooterAddress));
        RuleFor(x => x.FooterPhone).MaximumLength(100).When(x => !string.IsNullOrWhiteSpace(x.FooterPhone));
        // Format and length are separate rules under the same condition, so one bad address can
        // report two errors.
        RuleFor(x => x.FooterEmail).EmailAddress().When(x => !string.IsNullOrWhiteSpace(x.FooterEmail));
        RuleFor(x => x.FooterEmail).MaximumLength(256).When(x => !string.IsNullOrWhiteSpace(x.FooterEmail));
        RuleFor(x => x.FooterKep).MaximumLength(256).When(x => !string.IsNullOrWhiteSpace(x.FooterKep));
        RuleFor(x => x.FooterWeb).MaximumLength(256).When(x => !string.IsNullOrWhiteSpace(x.FooterWeb));
    }
}
