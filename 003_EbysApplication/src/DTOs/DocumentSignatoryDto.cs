/*
 * Records for a document's signatories: a read view with optional init-only action details, and a
 * creation input holding just user, signatory type and order.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentSignatoryDto(
    Guid Id,
    Guid UserId,
    string FullName,
    string? TitleName,
    string? DepartmentName,
    SignatoryType SignatoryType,
    SignatoryStatus Status,
    int Order
)
{
    public DateTime? ActionDate { get; init; }
    public string? Note { get; init; }
    public string? RejectionReason { get; init; }
    public string? PositionName { get; init; }

    /// <summary>
    /// Not stored: recomputed on every read by passing PositionName and TitleName to
    /// User.ResolveSignaturePosition.
    /// </summary>
    public string SignaturePosition =>
        Ebys.Domain.Entities.User.ResolveSignaturePosition(PositionName, TitleName);
}

public record CreateDocumentSignatoryDto(
    Guid UserId,
    SignatoryType SignatoryType,
    int Order
);
