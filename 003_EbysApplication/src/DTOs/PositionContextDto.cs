/*
 * Carries, in one immutable positional record, a request's user, position, department, title and
 * proxy identity, plus an authorization version and stamp string.
 */
namespace Ebys.Application.DTOs;

/// <summary>
/// As a record, two instances are equal only when every listed field matches, including
/// AuthorizationVersion and ContextStamp.
/// </summary>
public record PositionContextDto(
    Guid RealUserId,
    Guid EffectiveUserId,
    Guid UserPositionId,
    Guid OrganizationPositionId,
    string UserFullName,
    string OrganizationPositionName,
    Guid DepartmentId,
    string DepartmentName,
    Guid? TitleId,
    string? TitleName,
    Guid PositionId,
    string PositionName,
    bool IsPrimary,
    bool IsProxyMode,
    Guid? ActiveProxyId,
    long AuthorizationVersion,
    string ContextStamp);
