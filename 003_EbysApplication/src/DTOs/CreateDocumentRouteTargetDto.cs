/*
 * Positional record for one route target: optional department or user id, route type, display text
 * and order.
 */
using System;
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs
{
    public record CreateDocumentRouteTargetDto(
        Guid? DepartmentId,
        Guid? UserId,
        DocumentRouteType RouteType,
        string? DisplayText,
        int Order
    );
}
