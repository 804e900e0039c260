/*
 * Declares the template version lifecycle: list versions, get the current version, save a draft,
 * publish a version, and create a new version from a source version.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IFormTemplateVersionService
{
    Task<IReadOnlyList<FormTemplateVersionDto>> GetVersionsAsync(
        Guid templateId,
        CancellationToken cancellationToken = default);
    /// <summary>
    /// includeDraft has no default, so every caller must decide whether a draft may be returned.
    /// </summary>
    Task<FormTemplateVersionDto> GetCurrentAsync(
        Guid templateId,
        bool includeDraft,
        CancellationToken cancellationToken = default);
    Task<FormTemplateDraftResultDto> SaveDraftAsync(
        SaveFormTemplateDraftDto dto,
        Guid userId,
        string performedBy,
        CancellationToken cancellationToken = default);
    Task<FormTemplateVersionDto> PublishAsync(
        Guid templateId,
        Guid versionId,
        Guid userId,
        string performedBy,
        CancellationToken cancellationToken = default);
    /// <summary>
    /// sourceVersionId names the version that the new one is based on; each lifecycle write takes a
    /// user Guid and a performedBy string.
    /// </summary>
    Task<FormTemplateVersionDto> CreateVersionAsync(
        Guid templateId,
        Guid sourceVersionId,
        Guid userId,
        string performedBy,
        CancellationToken cancellationToken = default);
}
