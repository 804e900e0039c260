/*
 * Immutable record describing who a request acts as: an effective user and a real user, a proxy
 * flag with an optional proxy id, and name, title, department and photo details for display.
 */
using System;

namespace Ebys.Application.DTOs;

public record UserActorContextDto(
    Guid EffectiveUserId,
    Guid RealUserId,
    bool IsProxyMode,
    Guid? ActiveProxyId,
    string EffectiveFullName,
    string? EffectiveTitleName,
    string? EffectiveDepartmentName,
    string ActorFullName,
    string? ActorTitleName,
    string? ActorDepartmentName,
    string? ActorTitleDisplay,
    bool ActorHasProfilePhoto,
    long? ActorProfilePhotoVersion)
{
    /// <summary>
    /// These position fields are set only through object initializers and stay null when none is
    /// supplied.
    /// </summary>
    public Guid? ActiveUserPositionId { get; init; }
    public Guid? ActiveOrganizationPositionId { get; init; }
    public string? ActivePositionName { get; init; }
}
