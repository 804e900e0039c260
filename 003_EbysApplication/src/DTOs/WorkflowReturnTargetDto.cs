/*
 * Immutable record of a return target: user id, display text and an optional route type that
 * defaults to null.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record WorkflowReturnTargetDto(Guid UserId, string DisplayText, DocumentRouteType? RouteType = null);
