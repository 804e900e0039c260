/*
 * Declares help article search, lookup by route key or by id, image retrieval, saving and
 * deletion.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IHelpArticleService
{
    /// <summary>
    /// query may be null, and includeUnpublished lets callers ask for unpublished articles as well.
    /// </summary>
    Task<IReadOnlyList<HelpArticleDto>> SearchAsync(string? query, bool includeUnpublished, CancellationToken cancellationToken = default);
    Task<HelpArticleDto?> GetByRouteAsync(string routeKey, CancellationToken cancellationToken = default);
    Task<HelpArticleDto?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns a nullable tuple of content bytes, file name and content type, so callers must
    /// handle null.
    /// </summary>
    Task<(byte[] Content, string FileName, string ContentType)?> GetImageAsync(Guid id, CancellationToken cancellationToken = default);
    /// <summary>
    /// id is nullable, and the three image parameters default to null, so a save can omit the
    /// image.
    /// </summary>
    Task SaveAsync(
        Guid? id,
        string routeKey,
        string title,
        string htmlContent,
        int sortOrder,
        bool isPublished,
        string updatedBy,
        byte[]? imageContent = null,
        string? imageFileName = null,
        string? imageContentType = null,
        CancellationToken cancellationToken = default);
    Task DeleteAsync(Guid id, string deletedBy, CancellationToken cancellationToken = default);
}
