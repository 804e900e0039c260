/*
 * Storage contract for helper desktop import batches. A batch is added, then read back as a batch
 * snapshot or a single file snapshot by batch id and user id, optionally narrowed to one action.
 * It is consumed once against a document id, and expired batches are purged.
 */
using Ebys.Domain.Entities;

namespace Ebys.Domain.Interfaces;

public interface IHelperDesktopImportStore
{
    Task AddAsync(HelperDesktopImportBatch batch, CancellationToken cancellationToken = default);

    /// <summary>
    /// The result is nullable, so callers must handle a missing batch; the file lookup below works
    /// the same way.
    /// </summary>
    Task<HelperDesktopImportBatchSnapshot?> GetBatchAsync(
        Guid batchId,
        Guid userId,
        HelperDesktopImportAction? action = null,
        CancellationToken cancellationToken = default);

    Task<HelperDesktopImportFileSnapshot?> GetFileAsync(
        Guid batchId,
        Guid fileId,
        Guid userId,
        HelperDesktopImportAction? action = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Atomically consumes a matching active batch. Safely returns false when a
    /// competing commit/cancel/expiry operation already consumed it.
    /// </summary>
    Task<bool> TryConsumeAsync(
        Guid batchId,
        Guid userId,
        HelperDesktopImportAction expectedAction,
        Guid documentId,
        DateTime consumedAtUtc,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The caller passes the current time as nowUtc, and the task returns an int.
    /// </summary>
    Task<int> PurgeExpiredAsync(DateTime nowUtc, CancellationToken cancellationToken = default);
}
