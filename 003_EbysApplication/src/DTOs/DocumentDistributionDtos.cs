/*
 * Two positional records hold distribution entry fields; the item record also carries an Id.
 */
using System;
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs
{
    public record CreateDocumentDistributionDto(
        DistributionType DistributionType,
        Guid? DepartmentId,
        Guid? UserId,
        string? DisplayText,
        int Order
    )
    {
        /// <summary>
        /// Outside the positional parameters, so it is set only in an object initializer or
        /// with-expression.
        /// </summary>
        public Guid? ExternalRecipientId { get; init; }
    }

    public record DocumentDistributionItemDto(
        Guid Id,
        DistributionType DistributionType,
        Guid? DepartmentId,
        Guid? UserId,
        string? DisplayText,
        int Order
    )
    {
        public Guid? ExternalRecipientId { get; init; }
    }
}
