/*
 * Both filters are nullable: a free-text query and a department id.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

/// <summary>Kurumsal dizin arama.</summary>
public interface ICorporateDirectoryService
{
    Task<IReadOnlyList<DirectoryItemDto>> SearchAsync(
        string? query,
        Guid? departmentId,
        CancellationToken cancellationToken = default);
}
