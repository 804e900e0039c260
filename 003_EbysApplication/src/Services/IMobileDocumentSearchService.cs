/*
 * Declares a paged document search for mobile clients, run on behalf of a user id, with page and
 * page size passed explicitly.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IMobileDocumentSearchService
{
    Task<MobileDocumentSearchPageDto> SearchAsync(
        Guid userId,
        DocumentSearchQueryDto query,
        int page,
        int pageSize,
        CancellationToken cancellationToken = default);
}
