/*
 * Declares per-document locking keyed by document and user Guids: read the active lock, try to
 * acquire it, release it, check whether the user holds it, or force a release.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDocumentLockService
{
    /// <summary>
    /// The return type is nullable, so callers must handle a null DocumentLockDto.
    /// </summary>
    Task<DocumentLockDto?> GetActiveLockAsync(Guid documentId, Guid currentUserId);
    /// <summary>
    /// The display name may be null, and callers must check the bool result.
    /// </summary>
    Task<bool> TryAcquireAsync(Guid documentId, Guid currentUserId, string? currentUserDisplayName);
    Task ReleaseAsync(Guid documentId, Guid currentUserId, string updatedBy);
    Task<bool> HasLockAsync(Guid documentId, Guid currentUserId);
    Task ForceReleaseAsync(Guid documentId, Guid currentUserId, string updatedBy);
}
