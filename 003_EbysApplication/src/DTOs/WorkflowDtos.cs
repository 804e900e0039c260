using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record ActionDocumentItemDto(
    Guid DocumentId, string? DocumentNumber, string? DocumentNumberExternal, string? Subject,
    DocumentType DocumentType, DocumentStatus Status, SignatoryType MySignatoryType, int WorkItemCount,
    DateTime ReceivedDate);

/// <summary>
/// Values are set explicitly, so declaration order does not matter. Changing a number changes what
/// any stored or transmitted integer maps to.
/// </summary>
public enum ProcessedDocumentActionType
{
    /// <summary>
    /// Filed is the only negative value. It sits outside the positive range used by the other
    /// actions.
    /// </summary>
    Filed = -1,
    Reviewed = 2,
    Approved = 3,
    Created = 4,
    Forwarded = 7,
    Returned = 6,
    Cancelled = 5
}

/// <summary>
/// One row per action the user took, so a document can appear several times. Note is null for
/// Created rows.
/// </summary>
public record ProcessedDocumentItemDto(
    Guid DocumentId,
    string? DocumentNumber,
    string? DocumentNumberExternal,
    string? Subject,
    DocumentType DocumentType,
    DocumentStatus Status,
    ProcessedDocumentActionType ActionType,
    DateTime ActionDate,
    string? Note);

public record SignatoryActionRequest(bool IsApproved, string? Note);

public record SignatoryRejectRequest(string? Reason);

public record WorkDocumentRoutingRequest(string? Note = null);

// Repeat of WorkflowReturnTargetDto; the copy in its own file is the one its callers fit, so this one stays out of the build.
#if EBYS_REPEATED_DTO
public record WorkflowReturnTargetDto(
    Guid UserId,
    string UserName,
    string FullName,
    string RoleLabel,
    bool IsDirectSource,
    bool IsPreviousOwner);
#endif

public record ForwardWorkDocumentRequest(Guid WorkDocumentId, Guid TargetUserId, string? Note = null);

public record ReturnWorkDocumentRequest(Guid WorkDocumentId, Guid TargetUserId, string? Note = null);

// Repeat of DocumentReviewDto; the copy in its own file is the one its callers fit, so this one stays out of the build.
#if EBYS_REPEATED_DTO
public record DocumentReviewDto
{
    public DocumentDto Document { get; init; } = null!;
    public IReadOnlyList<DocumentSignatoryDto> Signatories { get; init; } = Array.Empty<DocumentSignatoryDto>();
    public DocumentRouteDto? Route { get; init; }
    public string? Note { get; init; }
    /// <summary>
    /// Defaults to "readonly" when the builder does not set a mode.
    /// </summary>
    public string ViewMode { get; init; } = "readonly";
    public bool CanDirectSign { get; init; }
    public bool CanReviewAction { get; init; }
    public Guid? CurrentSignatoryId { get; init; }
    public Guid? WorkItemId { get; init; }
    public bool CanReturnForRevision { get; init; }
    public bool CanForwardToPrevious { get; init; }
    public IReadOnlyList<WorkflowReturnTargetDto> ReturnTargets { get; init; } = Array.Empty<WorkflowReturnTargetDto>();
}
#endif
