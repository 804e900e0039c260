/*
 * Holds workflow records: one signatory's approve or reject decision, a document's
 * physical-process outcome, and a bulk approval of several signatories sharing one note.
 */
using System;

namespace Ebys.Application.DTOs;

public record WorkflowActionDto(
    Guid SignatoryId,
    bool IsApproved,
    string? RejectionReason,
    string? Note
);

public record PhysicalWorkflowActionResultDto(
    Guid DocumentId,
    Ebys.Domain.Enums.PhysicalProcessStatus PhysicalProcessStatus,
    Ebys.Domain.Enums.DocumentStatus DocumentStatus,
    DateTime? WetSignatureCompletedAt
);

public record BulkWorkflowApproveRequestDto(
    System.Collections.Generic.List<System.Guid> SignatoryIds,
    string? Note
);
