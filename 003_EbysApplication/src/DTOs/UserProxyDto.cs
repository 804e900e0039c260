/*
 * Read model of one delegation from a delegator user to a delegatee, with its period, inbox
 * access, approval state and audit stamps; the create and update handlers return it through the
 * by-id query.
 */
using Ebys.Domain.Entities;

namespace Ebys.Application.DTOs;

/// <summary>
/// Full details of one proxy record; names fall back to "Unknown" in the handler when the related
/// user is missing.
/// </summary>
public record UserProxyDto
{
    public Guid Id { get; init; }
    public Guid DelegatorUserId { get; init; }
    public string DelegatorUserName { get; init; } = string.Empty;
    public Guid DelegateeUserId { get; init; }
    public string DelegateeUserName { get; init; } = string.Empty;
    public string DelegateeUserIdReference { get; init; } = string.Empty;
    public string DelegatorUserIdReference { get; init; } = string.Empty;
    public Guid? DelegatorPositionId { get; init; }
    /// <summary>
    /// On the entity, the create and update handlers fill the delegated position from the command's
    /// DelegatorPositionId.
    /// </summary>
    public Guid? DelegatedUserPositionId { get; init; }
    public DateTime StartDate { get; init; }
    public DateTime EndDate { get; init; }
    public string Reason { get; init; } = string.Empty;
    public InboxAccessType InboxAccessType { get; init; }
    /// <summary>
    /// On the entity, the approve handler sets IsApproved together with ApprovedByUserId and
    /// ApprovalDate, and updates leave all three as they are.
    /// </summary>
    public bool IsApproved { get; init; }
    public Guid? ApprovedByUserId { get; init; }
    public DateTime? ApprovalDate { get; init; }
    public Guid? ApprovalDocumentId { get; init; }
    public string? ApprovalDocumentNumber { get; init; }
    public bool IsSystemProxy { get; init; }
    public bool IsActive { get; init; }
    public string CreatedBy { get; init; } = string.Empty;
    public DateTime CreatedDate { get; init; }
    public string? UpdatedBy { get; init; }
    public DateTime? LastUpdatedDate { get; init; }
}
