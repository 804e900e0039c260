/*
 * Two FluentValidation validators check quick-note create and update requests with identical
 * title, content, color and scope rules, and only the update one also requires an Id.
 * FluentValidation evaluates every rule, so one request can return several errors.
 */
using Ebys.Application.DTOs;
using FluentValidation;

namespace Ebys.Application.Validators;

public class CreateQuickNoteValidator : AbstractValidator<CreateQuickNoteDto>
{
    public CreateQuickNoteValidator()
    {
        // WithMessage replaces only the NotEmpty error text, so a title over 200 characters gets
        // the library's default length message.
        RuleFor(x => x.Title)
            .NotEmpty()
            .WithMessage("Not başlığı zorunludur.")
            .MaximumLength(200);

        RuleFor(x => x.Content)
            .NotEmpty()
            .WithMessage("Not içeriği zorunludur.")
            .MaximumLength(4000);

        RuleFor(x => x.Color)
            .MaximumLength(32)
            .When(x => !string.IsNullOrWhiteSpace(x.Color));

        RuleFor(x => x.Scope).IsInEnum();
    }
}

public class UpdateQuickNoteValidator : AbstractValidator<UpdateQuickNoteDto>
{
    public UpdateQuickNoteValidator()
    {
        RuleFor(x => x.Id).NotEmpty();

        RuleFor(x => x.Title)
            .NotEmpty()
            .WithMessage("Not başlığı zorunludur.")
            .MaximumLength(200);

        RuleFor(x => x.Content)
            .NotEmpty()
            .WithMessage("Not içeriği zorunludur.")
            .MaximumLength(4000);

        RuleFor(x => x.Color)
            .MaximumLength(32)
            .When(x => !string.IsNullOrWhiteSpace(x.Color));

        RuleFor(x => x.Scope).IsInEnum();
    }
}
