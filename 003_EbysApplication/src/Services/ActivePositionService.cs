/*
 * Resolves which user-position assignment a request acts under and builds the context for it. An
 * assignment counts as current when it is Active, has started by now and has either no end or an
 * end after now; ResolveDefaultAsync, GetSelectableAsync, CanSwitchAsync and ResolveAsync each
 * check that window against UtcNow. ResolveAsync falls back to the default primary assignment and
 * checks proxy or self access. It then loads the user, organization position, department, optional
 * title and catalog position, returning null when a required piece is missing.
 * GetResourceGrantsAsync gathers an assignment's access modes with its linked SDP code, letterhead
 * and archive location ids.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public sealed class ActivePositionService : IActivePositionService
{
    private readonly IUnitOfWork _uow;

    public ActivePositionService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    public async Task<Guid?> ResolveDefaultAsync(Guid userId, CancellationToken cancellationToken = default)
    {
        var now = DateTime.UtcNow;
        var primary = await _uow.UserPositions.FindAsync(
            x => x.UserId == userId && x.IsPrimary && x.Status == Domain.Enums.UserPositionStatus.Active && x.StartAtUtc <= now && (x.EndAtUtc == null || x.EndAtUtc > now));
        // If several primary assignments are current, the latest StartAtUtc wins; with none, the
        // result is null.
        return primary.OrderByDescending(x => x.StartAtUtc).Select(x => (Guid?)x.Id).FirstOrDefault();
    }

    public async Task<IReadOnlyList<PositionSwitchOptionDto>> GetSelectableAsync(Guid realUserId, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var now = DateTime.UtcNow;
        var assignments = (await _uow.UserPositions.FindAsync(x => x.UserId == realUserId && x.Status == Domain.Enums.UserPositionStatus.Active && x.StartAtUtc <= now && (x.EndAtUtc == null || x.EndAtUtc > now))).ToList();
        // Only the real user's own current assignments are listed, so every option is built with
        // isProxy false and no proxy id.
        return await MapOptionsAsync(assignments, false, null);
    }

    public async Task<PositionContextDto?> ResolveAsync(Guid realUserId, Guid effectiveUserId, Guid? userPositionId, Guid? proxyId, string? contextStamp, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // An explicit userPositionId takes precedence; otherwise the default comes from the
        // effective user, not the real one.
        var selectedPositionId = userPositionId ?? await ResolveDefaultAsync(effectiveUserId, cancellationToken);
        if (selectedPositionId == null) return null;
        var position = await _uow.UserPositions.GetByIdAsync(selectedPositionId.Value);
        var now = DateTime.UtcNow;
        // An explicit id is revalidated: it must belong to the effective user and be current.
        // EndAtUtc is exclusive, so an end equal to now already counts as ended.
        if (position == null || position.UserId != effectiveUserId || position.Status != Domain.Enums.UserPositionStatus.Active || position.StartAtUtc > now || (position.EndAtUtc != null && position.EndAtUtc <= now)) return null;
        if (proxyId != null)
        {
            var proxy = await _uow.UserProxies.GetByIdAsync(proxyId.Value);
            // The proxy must link exactly this delegatee, delegator and delegated position, be
            // active and approved, and be within its dates. EndDate is inclusive here, whereas a
            // position's EndAtUtc is exclusive. Proxy dates are stored in local time
            // (UserProxyService), so they are compared with the local clock.
            var localNow = DateTime.Now;
            if (proxy == null || proxy.DelegateeUserId != realUserId || proxy.DelegatorUserId != effectiveUserId || proxy.DelegatedUserPositionId != position.Id || !proxy.IsActive || !proxy.IsApproved || proxy.StartDate > localNow || proxy.EndDate < localNow)
                return null;
        }
        else if (realUserId != effectiveUserId)
        {
            // Without a proxy, acting as another user is refused: real and effective user must be
            // the same.
            return null;
        }

        var effectiveUser = await _uow.Users.GetByIdAsync(effectiveUserId);
        var organizationPosition = await _uow.OrganizationPositions.GetByIdAsync(position.OrganizationPositionId);
        if (effectiveUser == null || organizationPosition == null || !organizationPosition.IsActive) return null;
        var department = await _uow.Departments.GetByIdAsync(organizationPosition.DepartmentId);
        // A missing title is allowed and leaves the title fields null, whereas a missing
        // department or catalog position rejects the context below.
        var title = organizationPosition.TitleId is { } titleId ? await _uow.Titles.GetByIdAsync(titleId) : null;
        var catalogPosition = await _uow.Positions.GetByIdAsync(organizationPosition.PositionId);
        if (department == null || catalogPosition == null) return null;
        // A supplied non-blank contextStamp is kept; otherwise a fresh Guid in "N" format (32 hex
        // digits, no hyphens) is used. AuthorizationVersion is copied from the assignment.
        return new PositionContextDto(realUserId, effectiveUserId, position.Id, organizationPosition.Id, effectiveUser.DisplayName, organizationPosition.DisplayName, department.Id, department.Name, title?.Id, title?.Name, catalogPosition.Id, catalogPosition.Name, position.IsPrimary, proxyId != null, proxyId, position.AuthorizationVersion, string.IsNullOrWhiteSpace(contextStamp) ? Guid.NewGuid().ToString("N") : contextStamp!);
    }

    /// <summary>
    /// Checks only the real user's own current assignments, so a proxied assignment never passes
    /// here; primary status is not required.
    /// </summary>
    public async Task<bool> CanSwitchAsync(Guid realUserId, Guid userPositionId, CancellationToken cancellationToken = default)
    {
        var now = DateTime.UtcNow;
        var p = await _uow.UserPositions.GetByIdAsync(userPositionId);
        return p != null && p.UserId == realUserId && p.Status == Domain.Enums.UserPositionStatus.Active && p.StartAtUtc <= now && (p.EndAtUtc == null || p.EndAtUtc > now);
    }

    public async Task<PositionResourceGrantDto> GetResourceGrantsAsync(Guid userPositionId, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // Only existence is checked; the assignment's status and dates are not.
        var position = await _uow.UserPositions.GetByIdAsync(userPositionId) ?? throw new InvalidOperationException("Aktif pozisyon bulunamadı.");
        // The hash sets collapse duplicate link rows to distinct ids.
        var sdp = (await _uow.UserPositionSdpCodes.FindAsync(x => x.UserPositionId == userPositionId)).Select(x => x.SdpCodeId).ToHashSet();
        var letterheadIds = (await _uow.UserPositionLetterheads.FindAsync(x => x.UserPositionId == userPositionId)).Select(x => x.LetterheadId).ToHashSet();
        var archives = (await _uow.UserPositionArchiveLocations.FindAsync(x => x.UserPositionId == userPositionId)).Select(x => x.ArchiveLocationId).ToHashSet();
        return new PositionResourceGrantDto(position.SdpAccessMode, sdp, position.LetterheadAccessMode, letterheadIds, position.ArchiveAccessMode, archives);
    }

    private async Task<IReadOnlyList<PositionSwitchOptionDto>> MapOptionsAsync(IEnumerable<Domain.Entities.UserPosition> assignments, bool isProxy, Guid? proxyId)
    {
        var items = new List<PositionSwitchOptionDto>();
        // Primary assignments come first, since true sorts above false in descending order, then
        // earlier starts.
        foreach (var assignment in assignments.OrderByDescending(x => x.IsPrimary).ThenBy(x => x.StartAtUtc))
        {
            var organizationPosition = await _uow.OrganizationPositions.GetByIdAsync(assignment.OrganizationPositionId);
            // Assignments whose organization position is missing are left out rather than failing
            // the list.
            if (organizationPosition == null) continue;
            var department = await _uow.Departments.GetByIdAsync(organizationPosition.DepartmentId);
            var title = organizationPosition.TitleId is { } titleId ? await _uow.Titles.GetByIdAsync(titleId) : null;
            // A missing department is shown under a fixed placeholder name; a missing title stays
            // null.
            items.Add(new(assignment.Id, organizationPosition.DisplayName, department?.Name ?? "Tanımsız birim", title?.Name, assignment.IsPrimary, isProxy, proxyId));
        }
        return items;
    }
}
