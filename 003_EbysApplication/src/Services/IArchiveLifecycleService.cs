/*
 * Computes retention due dates and runs destruction as two steps, a request and then an
 * approve-or-reject decision, each returning the request DTO.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IArchiveLifecycleService
{
    /// <summary>
    /// This call is synchronous. It returns DateTime?, so callers must handle the case where no due
    /// date comes back.
    /// </summary>
    DateTime? CalculateRetentionDueDate(
        DateTime createdDate,
        DateTime? documentDate,
        DateTime? folderClosedAtUtc,
        ArchiveRetentionTriggerType triggerType,
        int? durationMonths,
        bool keepPermanently);

    Task<ArchiveDestructionRequestDto> RequestDestructionAsync(Guid archiveDocumentId, Guid requestedByUserId, string? reason, string actor, string? ipAddress = null);
    Task<ArchiveDestructionRequestDto> DecideDestructionAsync(Guid requestId, Guid decidedByUserId, bool approved, string? note, string actor, string? ipAddress = null);
}
