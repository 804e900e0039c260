/*
 * Immutable records for the caller of an archive access check and for a permission grant on an
 * archive resource.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// The active position id is optional and defaults to null when omitted.
/// </summary>
public sealed record ArchiveAccessContextDto(
    Guid UserId,
    Guid? ActiveUserPositionId = null);

public sealed record ArchiveGrantDto(
    ArchiveResourceType ResourceType,
    Guid ResourceId,
    ArchivePrincipalType PrincipalType,
    Guid PrincipalId,
    ArchivePermission Permissions,
    bool IncludeSubDepartments);
