/*
 * Create, read, update and delete for archive locations. The writes take only an actor name, with
 * no user id or cancellation token.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IArchiveLocationService
{
    Task<IReadOnlyList<ArchiveLocationDto>> GetAllAsync();
    Task<ArchiveLocationDto> CreateAsync(CreateArchiveLocationDto dto, string createdBy);
    Task<ArchiveLocationDto> UpdateAsync(UpdateArchiveLocationDto dto, string updatedBy);
    Task DeleteAsync(Guid id, string deletedBy);
}
