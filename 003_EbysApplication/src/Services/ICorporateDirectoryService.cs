using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

/// <summary>Kurumsal dizin arama (4.3.5.9 O-21).</summary>
public interface ICorporateDirectoryService
{
    /// <summary>
    /// Both filters are nullable; with neither set, the search is unfiltered.
    /// </summary>
    Task<IReadOnlyList<DirectoryItemDto>> SearchAsync(
        string? query,
        Guid? departmentId,
        CancellationToken cancellationToken = default);
}
