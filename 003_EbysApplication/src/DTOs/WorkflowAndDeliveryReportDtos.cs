namespace Ebys.Application.DTOs;

using Ebys.Domain.Enums;

// ── Workflow Action Report Filter ─────────────────────────────────────────

public record WorkflowActionReportFilterDto(
    DocumentWorkflowActionType? ActionType,
    DocumentType? DocumentType,
    Guid? UserId,
    Guid? DepartmentId,
    DateTime? DateFrom,
    DateTime? DateTo);

// ── Workflow Action Report Item ────────────────────────────────────────────

public record WorkflowActionReportItemDto(
    Guid ActionId,
    Guid DocumentId,
    string DocumentNumber,
    string Subject,
    DocumentType DocumentType,
    DocumentWorkflowActionType ActionType,
    string ActorFullName,
    string? TargetFullName,
    string? OwnerDepartment,
    string? Note,
    DateTime CreatedDate);

// ── Outgoing Delivery Report Filter ───────────────────────────────────────

public record OutgoingDeliveryReportFilterDto(
    OutgoingDeliveryChannel? Channel,
    OutgoingDeliveryStatus? Status,
    string? Subject,
    string? OcrContent,
    DateTime? DateFrom,
    DateTime? DateTo);
