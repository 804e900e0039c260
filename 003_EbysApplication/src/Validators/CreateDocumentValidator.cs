/*
 * Checks a document before it is created. It requires the text fields (with length caps), a
 * letterhead and a defined document type. Signatory rules change with the document type, and
 * Signatories is checked by three separate rules, so one list can fail several at once. Interest
 * and distribution lines are checked one element at a time.
 */
using Ebys.Application.DTOs;
using FluentValidation;
using Ebys.Domain.Enums;

namespace Ebys.Application.Validators;

public class CreateDocumentValidator : AbstractValidator<CreateDocumentDto>
{
    public CreateDocumentValidator()
    {
        RuleFor(x => x.Title)
            .NotEmpty()
            .WithMessage("Başlık/Hitap zorunludur.")
            .MaximumLength(500);

        RuleFor(x => x.Subject)
            .NotEmpty()
            .WithMessage("Konu zorunludur.")
            .MaximumLength(500);

        RuleFor(x => x.Content)
            .NotEmpty()
            .WithMessage("Belge içeriği zorunludur.");

        RuleFor(x => x.LetterheadId)
            .NotNull()
            .WithMessage("Antet seçiniz.");

        RuleFor(x => x.DocumentType)
            .IsInEnum()
            .WithMessage("Geçerli bir belge türü seçiniz.");

        RuleFor(x => x.RecipientText)
            .NotEmpty()
            .WithMessage("Muhatap alanı zorunludur.");

        // When skips the length check for null or whitespace text, which leaves the field
        // optional.
        RuleFor(x => x.SignatureFooterExplanation)
            .MaximumLength(500)
            .When(x => !string.IsNullOrWhiteSpace(x.SignatureFooterExplanation));

        // Brief documents may have no signatories; for every other type, a null or empty list
        // fails.
        RuleFor(x => x.Signatories)
            .Must(s => s != null && s.Any())
            .When(x => x.DocumentType != DocumentType.Brief)
            .WithMessage("En az bir imzacı veya parafçı eklenmelidir.");

        // Parafçı limiti: En fazla 5 parafçı
        RuleFor(x => x.Signatories)
            .Must(signatories => (signatories?.Count(s => s.SignatoryType == Domain.Enums.SignatoryType.Parafer) ?? 0) <= 5)
            .WithMessage("En fazla 5 parafçı eklenebilir.");

        // Olur Evrakı için en az bir imzacı zorunluluğu
        RuleFor(x => x.Signatories)
            .Must(signatories => signatories != null && signatories.Any(s => s.SignatoryType == Domain.Enums.SignatoryType.Signatory))
            .When(x => x.DocumentType == DocumentType.Approval)
            .WithMessage("Olur Evrakı için en az bir imzacı eklenmelidir.");

        // An interest line passes if it has at least one of these: non-blank text, a related
        // document id or an interest attachment id. So blank text with an attachment id still
        // passes.
        RuleForEach(x => x.InterestItems)
            .Must(i => !string.IsNullOrWhiteSpace(i.Text) || i.RelatedDocumentId.HasValue || i.InterestAttachmentId.HasValue)
            .WithMessage("İlgi satırı boş olamaz.");

        // A line with only whitespace counts as blank and fails.
        RuleForEach(x => x.DistributionItems)
            .Must(d => !string.IsNullOrWhiteSpace(d.DisplayText))
            .WithMessage("Dağıtım satırı boş olamaz.");
    }
}
