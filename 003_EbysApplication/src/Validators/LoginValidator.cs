/*
 * Requires a login email in a valid address format and a non-empty password.
 */
using Ebys.Application.DTOs;
using FluentValidation;

namespace Ebys.Application.Validators;

public class LoginValidator : AbstractValidator<LoginDto>
{
    public LoginValidator()
    {
        // The message applies only to the EmailAddress check, so an empty email gets the default
        // not-empty message.
        RuleFor(x => x.Email).NotEmpty().EmailAddress().WithMessage("Geçerli bir e-posta giriniz.");
        RuleFor(x => x.Password).NotEmpty().WithMessage("Şifre zorunludur.");
    }
}
