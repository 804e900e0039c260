/*
 * Declares template access grants. It lists the grants, answers use and edit checks for a user,
 * and replaces the whole grant set for a template.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ITemplateAuthorizationService
{
    Task<IReadOnlyList<TemplateAccessGrantDto>> GetGrantsAsync(Guid templateId, CancellationToken cancellationToken = default);
    Task<bool> CanUseAsync(Guid templateId, Guid userId, CancellationToken cancellationToken = default);
    Task<bool> CanEditAsync(Guid templateId, Guid userId, CancellationToken cancellationToken = default);
    /// <summary>
    /// The new grant set is passed as a single enumerable for the template.
    /// </summary>
    Task ReplaceGrantsAsync(Guid templateId, IEnumerable<TemplateAccessGrantDto> grants, string performedBy, CancellationToken cancellationToken = default);
}
