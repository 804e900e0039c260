/*
 * Declares a per-user import batch contract: create a batch of uploads for an action, read a batch
 * or one of its files, consume a batch against a document, and remove expired batches.
 */
using Ebys.Domain.Entities;

namespace Ebys.Application.Services;

public interface IHelperDesktopImportService
{
    Task<HelperDesktopImportResponse> CreateAsync(
        Guid userId,
        HelperDesktopImportAction action,
        IReadOnlyCollection<HelperDesktopImportUpload> uploads,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// action defaults to null, so callers may omit it; callers must also handle a null result.
    /// </summary>
    Task<HelperDesktopImportBatchContent?> GetBatchAsync(
        Guid batchId,
        Guid userId,
        HelperDesktopImportAction? action = null,
        CancellationToken cancellationToken = default);

    Task<HelperDesktopImportFileContent?> GetFileAsync(
        Guid batchId,
        Guid fileId,
        Guid userId,
        HelperDesktopImportAction? action = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// expectedAction has no default, unlike the read methods, and the result is a bool that
    /// callers must check.
    /// </summary>
    Task<bool> ConsumeAsync(
        Guid batchId,
        Guid userId,
        HelperDesktopImportAction expectedAction,
        Guid documentId,
        CancellationToken cancellationToken = default);

    Task<int> RemoveExpiredAsync(CancellationToken cancellationToken = default);
}
