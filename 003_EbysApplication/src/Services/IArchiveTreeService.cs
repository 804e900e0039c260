/*
 * Reads a page of the archive tree under a parent, given as a type string and a nullable id, with
 * an optional text query.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IArchiveTreeService
{
    Task<ArchiveTreeResultDto> ReadAsync(
        ArchiveAccessContextDto context,
        string parentType,
        Guid? parentId,
        string? query,
        int page,
        CancellationToken cancellationToken = default);
}
