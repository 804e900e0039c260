/*
 * Decides whether a user may use or edit a form template, and maintains that template's list of
 * access grants. Both checks go through one private routine, which reads the template, its grants,
 * the user's roles and the current position context through the unit of work. Replacing grants
 * normalizes and deduplicates the requested set. It then stages deletes for stored grants that are
 * no longer requested and adds for new ones, and commits them with a single save.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public sealed class TemplateAuthorizationService : ITemplateAuthorizationService
{
    private readonly IUnitOfWork _uow;
    private readonly IPositionContextAccessor _positionContextAccessor;

    public TemplateAuthorizationService(IUnitOfWork uow, IPositionContextAccessor positionContextAccessor)
    {
        _uow = uow;
        _positionContextAccessor = positionContextAccessor;
    }

    public Task<bool> CanUseAsync(Guid templateId, Guid userId, CancellationToken cancellationToken = default)
        => HasAccessAsync(templateId, userId, FormTemplateAccessLevel.Use, cancellationToken);

    /// <summary>
    /// Returns the template's grants as DTOs, sorted by principal type and then by access level.
    /// Only the grant table is queried, so an unknown template id yields an empty list rather than
    /// an error.
    /// </summary>
    public async Task<IReadOnlyList<TemplateAccessGrantDto>> GetGrantsAsync(Guid templateId, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var grants = await _uow.FormTemplateAccessGrants.FindAsync(x => x.FormTemplateId == templateId);
        return grants
            .OrderBy(x => x.PrincipalType)
            .ThenBy(x => x.AccessLevel)
            .Select(x => new TemplateAccessGrantDto(x.Id, x.PrincipalType, x.PrincipalId, x.AccessLevel))
            .ToList();
    }

    public Task<bool> CanEditAsync(Guid templateId, Guid userId, CancellationToken cancellationToken = default)
        => HasAccessAsync(templateId, userId, FormTemplateAccessLevel.Edit, cancellationToken);

    /// <summary>
    /// Throws InvalidOperationException when the template is missing or a non-organization grant
    /// has no target. Both checks run before any delete or add is staged, so nothing is saved in
    /// those cases.
    /// </summary>
    public async Task ReplaceGrantsAsync(
        Guid templateId,
        IEnumerable<TemplateAccessGrantDto> grants,
        string performedBy,
        CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();

        var template = await _uow.FormTemplates.GetByIdAsync(templateId);
        if (template is null)
            throw new InvalidOperationException("Form şablonu bulunamadı.");

        // Organization grants carry no target, so their PrincipalId is cleared before
        // deduplicating. For example, Organization/Use grants with ids A and B collapse to one
        // Organization/null/Use entry.
        var requestedGrants = grants
            .Select(grant => grant.PrincipalType == FormTemplatePrincipalType.Organization
                ? grant with { PrincipalId = null }
                : grant)
            .DistinctBy(x => (x.PrincipalType, x.PrincipalId, x.AccessLevel))
            .ToList();

        foreach (var grant in requestedGrants)
        {
            if (grant.PrincipalType != FormTemplatePrincipalType.Organization && grant.PrincipalId is null)
                throw new InvalidOperationException("Kurum dışındaki yetki kapsamlarında hedef seçilmelidir.");
        }

        // This list is materialized once, so the same snapshot drives both the delete pass and the
        // add pass.
        var existingGrants = (await _uow.FormTemplateAccessGrants.FindAsync(x => x.FormTemplateId == templateId)).ToList();
        foreach (var existing in existingGrants)
        {
            var stillRequested = requestedGrants.Any(grant =>
                grant.PrincipalType == existing.PrincipalType &&
                grant.PrincipalId == existing.PrincipalId &&
                grant.AccessLevel == existing.AccessLevel);

            if (!stillRequested)
                _uow.FormTemplateAccessGrants.Delete(existing);
        }

        // A grant that matches a stored one by type, target and level is left as it is and keeps
        // its original creation data. Only new combinations are added, stamped with performedBy.
        foreach (var grant in requestedGrants)
        {
            var existsAlready = existingGrants.Any(existing =>
                existing.PrincipalType == grant.PrincipalType &&
                existing.PrincipalId == grant.PrincipalId &&
                existing.AccessLevel == grant.AccessLevel);

            if (!existsAlready)
            {
                await _uow.FormTemplateAccessGrants.AddAsync(new FormTemplateAccessGrant
                {
                    FormTemplateId = templateId,
                    PrincipalType = grant.PrincipalType,
                    PrincipalId = grant.PrincipalId,
                    AccessLevel = grant.AccessLevel,
                    CreatedBy = performedBy
                });
            }
        }

        // The deletes and adds above were only staged on the unit of work, and they are persisted
        // here.
        await _uow.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Checks run in this order: a missing template denies, the owner is allowed, and a template
    /// with no grants at all is open to everyone. After that, only grants whose level is at or
    /// above the required value count, matched by organization, direct user and then the user's
    /// roles.
    /// </summary>
    private async Task<bool> HasAccessAsync(Guid templateId, Guid userId, FormTemplateAccessLevel required, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var template = await _uow.FormTemplates.GetByIdAsync(templateId);
        if (template is null) return false;
        if (template.OwnerUserId == userId) return true;

        var grants = (await _uow.FormTemplateAccessGrants.FindAsync(x => x.FormTemplateId == templateId)).ToList();
        if (grants.Count == 0) return true;

        var matchingGrants = grants.Where(x => x.AccessLevel >= required).ToList();
        if (matchingGrants.Count == 0) return false;

        if (matchingGrants.Any(x => x.PrincipalType == FormTemplatePrincipalType.Organization)) return true;
        if (matchingGrants.Any(x => x.PrincipalType == FormTemplatePrincipalType.User && x.PrincipalId == userId)) return true;

        // These are roles assigned to the user directly. Roles tied to a position are checked
        // further down, through the position context.
        var roleIds = (await _uow.UserRoles.FindAsync(x => x.UserId == userId)).Select(x => x.RoleId).ToHashSet();
        if (matchingGrants.Any(x => x.PrincipalType == FormTemplatePrincipalType.Role && x.PrincipalId.HasValue && roleIds.Contains(x.PrincipalId.Value))) return true;

        // Department, position and position-role grants apply only when the current position
        // context belongs to the same user. Any InvalidOperationException raised in this block is
        // treated as no access.
        try
        {
            var position = await _positionContextAccessor.GetCurrentAsync(cancellationToken);
            if (position.EffectiveUserId != userId)
                return false;

            if (matchingGrants.Any(x => x.PrincipalType == FormTemplatePrincipalType.Department && x.PrincipalId == position.DepartmentId)) return true;
            if (matchingGrants.Any(x => x.PrincipalType == FormTemplatePrincipalType.OrganizationPosition && x.PrincipalId == position.OrganizationPositionId)) return true;

            var positionRoleIds = (await _uow.UserPositionRoles.FindAsync(x => x.UserPositionId == position.UserPositionId)).Select(x => x.RoleId).ToHashSet();
            return matchingGrants.Any(x => x.PrincipalType == FormTemplatePrincipalType.Role && x.PrincipalId.HasValue && positionRoleIds.Contains(x.PrincipalId.Value));
        }
        catch (InvalidOperationException)
        {
            return false;
        }
    }
}
