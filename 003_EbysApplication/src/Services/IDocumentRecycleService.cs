/*
 * Declares listing, deleting and restoring documents in a recycle bin; delete and restore take the
 * user's Guid, a userName string and an ipAddress string, along with an optional cancellation
 * token.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDocumentRecycleService
{
    Task<IReadOnlyList<DeletedDocumentDto>> GetDeletedAsync(CancellationToken cancellationToken = default);
    Task DeleteAsync(Guid documentId, Guid userId, string userName, string ipAddress, CancellationToken cancellationToken = default);
    Task RestoreAsync(Guid documentId, Guid userId, string userName, string ipAddress, CancellationToken cancellationToken = default);
}
