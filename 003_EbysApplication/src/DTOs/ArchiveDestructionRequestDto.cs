using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// A destruction request; ETag carries the version a decision must echo back.
/// </summary>
public sealed record ArchiveDestructionRequestDto(
    Guid Id,
    Guid ArchiveDocumentId,
    Guid RequestedByUserId,
    ArchiveDestructionRequestStatus Status,
    string Reason,
    DateTime CreatedDate,
    string ETag);
