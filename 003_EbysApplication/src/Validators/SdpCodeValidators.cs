/*
 * Validates SDP code requests: creation and update apply the same required-field and length limits
 * to code and name, and update also requires an Id.
 */
using FluentValidation;
using Ebys.Application.DTOs;

namespace Ebys.Application.Validators;

public class CreateSdpCodeValidator : AbstractValidator<CreateSdpCodeDto>
{
    public CreateSdpCodeValidator()
    {
        RuleFor(x => x.Code).NotEmpty().WithMessage("SDP kodu zorunludur.").MaximumLength(100);
        RuleFor(x => x.Name).NotEmpty().WithMessage("SDP adı zorunludur.").MaximumLength(500);
    }
}

public class UpdateSdpCodeValidator : AbstractValidator<UpdateSdpCodeDto>
{
    public UpdateSdpCodeValidator()
    {
        // NotEmpty rejects the Id type's default value, so an update must name an existing record.
        RuleFor(x => x.Id).NotEmpty();
        RuleFor(x => x.Code).NotEmpty().MaximumLength(100);
        RuleFor(x => x.Name).NotEmpty().MaximumLength(500);
    }
}
