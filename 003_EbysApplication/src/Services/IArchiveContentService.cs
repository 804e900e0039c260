/*
 * Opens a document's content for a user. Two flags pass view-all rights and whether download
 * permission is required.
 */
namespace Ebys.Application.Services;

public interface IArchiveContentService
{
    Task<ArchiveContentResult> OpenAsync(Guid archiveDocumentId, Guid userId, bool canViewAllEbys, bool requireDownloadPermission, string? ipAddress = null, System.Threading.CancellationToken cancellationToken = default);
}
