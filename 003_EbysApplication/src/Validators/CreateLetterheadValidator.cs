/*
 * Validates a letterhead creation request before it is used. Name and institution code are
 * required and length-capped, and both enum fields must hold a defined member. Logo width and
 * height must each fall in a fixed range. The other text fields are optional: they are
 * length-checked only when they contain non-whitespace text.
 */
using FluentValidation;
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Validators;

public class CreateLetterheadValidator : AbstractValidator<CreateLetterheadDto>
{
    public CreateLetterheadValidator()
    {
        RuleFor(x => x.Name)
            .NotEmpty().WithMessage("Antet adı zorunludur.")
            .MaximumLength(150);

        // IsInEnum rejects integer values cast to the enum that match no defined member.
        RuleFor(x => x.TemplateType)
            .IsInEnum()
            .WithMessage("Geçerli bir şablon tipi seçiniz.");

        RuleFor(x => x.LogoPosition)
            .IsInEnum()
            .WithMessage("Geçerli bir logo konumu seçiniz.");

        // InclusiveBetween accepts both ends, so 48 and 220 pass while 47 or 221 fail. Width and
        // height are checked separately, so a non-square logo such as 200 by 60 is valid.
        RuleFor(x => x.LogoWidth)
            .InclusiveBetween(48, 220)
            .WithMessage("Logo genişliği 48 ile 220 arasında olmalıdır.");

        RuleFor(x => x.LogoHeight)
            .InclusiveBetween(48, 220)
            .WithMessage("Logo yüksekliği 48 ile 220 arasında olmalıdır.");

        // The When guard skips null, empty or whitespace-only lines, so a blank line always
        // passes; a 251-character line fails.
        RuleFor(x => x.Line1).MaximumLength(250).When(x => !string.IsNullOrWhiteSpace(x.Line1));
        RuleFor(x => x.Line2).MaximumLength(250).When(x => !string.IsNullOrWhiteSpace(x.Line2));
        RuleFor(x => x.Line3).MaximumLength(250).When(x => !string.IsNullOrWhiteSpace(x.Line3));

        RuleFor(x => x.InstitutionCode)
            .NotEmpty().WithMessage("Kurum kodu zorunludur.")
            .MaximumLength(30);

        RuleFor(x => x.FooterAddress)
            .MaximumLength(500)
            .When(x => !string.IsNullOrWhiteSpace(x.FooterAddress));

        RuleFor(x => x.FooterPhone)
            .MaximumLength(100)
            .When(x => !string.IsNullOrWhiteSpace(x.FooterPhone));

        // The When condition covers both rules before it, so a blank email passes, but any
        // non-blank value must have an address format.
        RuleFor(x => x.FooterEmail)
            .EmailAddress()
            .MaximumLength(256)
            .When(x => !string.IsNullOrWhiteSpace(x.FooterEmail));

        RuleFor(x => x.FooterKep)
            .MaximumLength(256)
            .When(x => !string.IsNullOrWhiteSpace(x.FooterKep));

        RuleFor(x => x.FooterWeb)
            .MaximumLength(256)
            .When(x => !string.IsNullOrWhiteSpace(x.FooterWeb));
    }
}
