/*
 * Searches the archive for a user with a query DTO. canViewAllEbys defaults to false.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IArchiveSearchService
{
    Task<ArchiveSearchResultDto> SearchAsync(ArchiveSearchQueryDto query, Guid userId, bool canViewAllEbys = false, CancellationToken cancellationToken = default);
}
