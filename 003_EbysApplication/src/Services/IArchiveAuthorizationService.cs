/*
 * Checks one archive permission for a user on a typed resource, optionally acting as a given
 * position. It also stores grants together with the actor and an optional IP address.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IArchiveAuthorizationService
{
    Task<bool> CanAsync(ArchiveResourceType resourceType, Guid resourceId, Guid userId, ArchivePermission permission, Guid? activeUserPositionId = null);
    Task SetGrantAsync(ArchiveGrantDto grant, Guid userId, string actor, string? ipAddress = null);
}
