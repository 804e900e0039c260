/*
 * Two read models for proxy records: a list row with display names, dates, approval flags and the
 * approval document id, and the context of a proxy active right now. Ids outside the positional
 * constructor are set through init properties.
 */
using Ebys.Domain.Entities;

namespace Ebys.Application.DTOs
{
    public record UserProxyListDto(
        Guid Id,
        string DelegatorName,
        string DelegateeDisplayName,
        string? DelegateeTitle,
        DateTime StartDate,
        DateTime EndDate,
        string Reason,
        InboxAccessType InboxAccessType,
        bool IsApproved,
        bool IsActive,
        Guid? ApprovalDocumentId
    )
    {
        /// <summary>
        /// Not a positional parameter, so each list mapping sets it in an object initializer.
        /// </summary>
        public Guid DelegateeUserId { get; init; }
        public Guid? DelegatedUserPositionId { get; init; }
    }

    /// <summary>
    /// Context of the proxy currently active for a delegatee.
    /// </summary>
    public record ActiveProxyContextDto(
        Guid ProxyId,
        Guid DelegatorUserId,
        string DelegatorDisplayName,
        string DelegatorTitle,
        DateTime StartDate,
        DateTime EndDate
    )
    {
        public Guid? DelegatedUserPositionId { get; init; }
    }
}
