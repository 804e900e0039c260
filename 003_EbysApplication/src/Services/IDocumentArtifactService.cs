/*
 * Declares creation of document artifacts for the submitted state, the approved state or any
 * DocumentArtifactKind, plus a lookup of the artifact to display.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IDocumentArtifactService
{
    Task<DocumentArtifactDto> CreateSubmittedAsync(Guid documentId, string createdBy);
    Task<DocumentArtifactDto> CreateApprovedAsync(Guid documentId, string createdBy);
    Task<DocumentArtifactDto> CreateStatusAsync(
        Guid documentId,
        DocumentArtifactKind artifactKind,
        string createdBy);
    /// <summary>
    /// createLegacyBackfill defaults to true, so callers who omit it pass true.
    /// </summary>
    Task<DocumentArtifactDto> GetDisplayArtifactAsync(
        Guid documentId,
        bool createLegacyBackfill = true);
}
