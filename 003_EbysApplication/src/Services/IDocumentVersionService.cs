/*
 * Declares listing a document's versions, reading one version by document and version ids, and
 * restoring a version with a user Guid and an updatedBy string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDocumentVersionService
{
    Task<IReadOnlyList<DocumentVersionDto>> GetVersionsAsync(Guid documentId);
    Task<DocumentVersionDto> GetVersionAsync(Guid documentId, Guid versionId);

    Task<DocumentVersionDto> RestoreAsync(
        Guid documentId,
        Guid versionId,
        Guid userId,
        string updatedBy);
}
