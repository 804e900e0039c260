using System.Security.Claims;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

/// <summary>
/// Answers for the signed-in user of the scope: the ClaimsPrincipal carries the user id and the
/// optional EbysClaimTypes claims; everything else is read from the database. Under a proxy the
/// effective user is the delegator and the actor is the signed-in user.
/// </summary>
public sealed class CurrentUserContextService : IUserActorService, IPositionContextAccessor
{
    private readonly ClaimsPrincipal _principal;
    private readonly IUnitOfWork _uow;
    private readonly IActivePositionService _activePositionService;
    private readonly IUserProxyService _userProxyService;

    public CurrentUserContextService(
        ClaimsPrincipal principal,
        IUnitOfWork uow,
        IActivePositionService activePositionService,
        IUserProxyService userProxyService)
    {
        _principal = principal;
        _uow = uow;
        _activePositionService = activePositionService;
        _userProxyService = userProxyService;
    }

    /// <summary>
    /// Throws InvalidOperationException when the user acts in no resolvable position.
    /// </summary>
    async Task<PositionContextDto> IPositionContextAccessor.GetCurrentAsync(CancellationToken cancellationToken)
    {
        var current = await ResolveAsync(cancellationToken);
        return current.Position ?? throw new InvalidOperationException("Aktif pozisyon bulunamadı.");
    }

    async Task<UserActorContextDto> IUserActorService.GetCurrentAsync(CancellationToken cancellationToken)
    {
        var current = await ResolveAsync(cancellationToken);
        var position = current.Position;
        var effective = await DescribeAsync(current.EffectiveUser, position);
        var actor = current.ProxyId is null
            ? effective
            : await DescribeAsync(current.RealUser,
                await _activePositionService.ResolveAsync(current.RealUser.Id, current.RealUser.Id, null, null, null, cancellationToken));

        return new UserActorContextDto(
            current.EffectiveUser.Id,
            current.RealUser.Id,
            current.ProxyId is not null,
            current.ProxyId,
            effective.FullName,
            effective.TitleName,
            effective.DepartmentName,
            actor.FullName,
            actor.TitleName,
            actor.DepartmentName,
            User.ResolveSignaturePosition(actor.PositionName, actor.TitleName),
            !string.IsNullOrWhiteSpace(current.RealUser.ProfilePhotoPath),
            current.RealUser.ProfilePhotoUpdatedAtUtc?.Ticks)
        {
            ActiveUserPositionId = position?.UserPositionId,
            ActiveOrganizationPositionId = position?.OrganizationPositionId,
            ActivePositionName = position?.OrganizationPositionName
        };
    }

    private async Task<CurrentUser> ResolveAsync(CancellationToken cancellationToken)
    {
        if (!Guid.TryParse(_principal.FindFirst(ClaimTypes.NameIdentifier)?.Value, out var realUserId))
            throw new InvalidOperationException("Oturum açmış kullanıcı bulunamadı.");
        var realUser = await _uow.Users.GetByIdAsync(realUserId);
        if (realUser is null || !realUser.IsActive)
            throw new InvalidOperationException("Oturum kullanıcısı bulunamadı veya aktif değil.");

        var positionId = ReadGuidClaim(EbysClaimTypes.UserPositionId);
        var proxyId = ReadGuidClaim(EbysClaimTypes.ProxyId);
        var effectiveUser = realUser;
        if (proxyId is not null)
        {
            // Only an active, approved proxy in its period, naming this user as delegatee, lets the
            // user act for the delegator, and only in the delegated position when the proxy names one.
            var proxy = (await _userProxyService.GetActiveProxiesForDelegateeAsync(realUserId))
                .FirstOrDefault(x => x.ProxyId == proxyId);
            if (proxy is null)
                throw new UnauthorizedAccessException("Seçilen vekalet aktif değil.");
            effectiveUser = await _uow.Users.GetByIdAsync(proxy.DelegatorUserId)
                ?? throw new UnauthorizedAccessException("Vekalet bırakan kullanıcı bulunamadı.");
            positionId = proxy.DelegatedUserPositionId ?? positionId;
        }

        PositionContextDto? position = await _activePositionService.ResolveAsync(
            realUserId, effectiveUser.Id, positionId, proxyId,
            _principal.FindFirst(EbysClaimTypes.ContextStamp)?.Value ?? string.Empty, cancellationToken);
        // A position named by the caller that the user does not hold now is refused rather than
        // silently replaced by another one.
        if (position is null && positionId is not null)
            throw new UnauthorizedAccessException("Seçilen pozisyon kullanıcıya ait değil veya aktif değil.");

        return new CurrentUser(realUser, effectiveUser, proxyId, position);
    }

    private Guid? ReadGuidClaim(string claimType)
    {
        var value = _principal.FindFirst(claimType)?.Value;
        if (string.IsNullOrWhiteSpace(value))
            return null;
        return Guid.TryParse(value, out var id)
            ? id
            : throw new UnauthorizedAccessException($"Geçersiz oturum bilgisi: {claimType}.");
    }

    /// <summary>
    /// Title and department come from the position when there is one, otherwise from the user.
    /// </summary>
    private async Task<PersonDescription> DescribeAsync(User user, PositionContextDto? position)
    {
        var titleName = position?.TitleName;
        if (titleName is null && user.TitleId is { } titleId)
            titleName = (await _uow.Titles.GetByIdAsync(titleId))?.Name;

        var departmentName = position?.DepartmentName;
        if (departmentName is null && user.DepartmentId is { } departmentId)
            departmentName = (await _uow.Departments.GetByIdAsync(departmentId))?.Name;

        var positionName = position?.OrganizationPositionName;
        if (positionName is null && user.PositionId is { } catalogPositionId)
            positionName = (await _uow.Positions.GetByIdAsync(catalogPositionId))?.Name;

        return new PersonDescription(user.DisplayName, titleName, departmentName, positionName);
    }

    private sealed record CurrentUser(User RealUser, User EffectiveUser, Guid? ProxyId, PositionContextDto? Position);

    private sealed record PersonDescription(string FullName, string? TitleName, string? DepartmentName, string? PositionName);
}
