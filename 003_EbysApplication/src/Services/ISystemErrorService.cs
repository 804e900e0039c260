/*
 * Declares paged search over recorded system errors and lookup by id. The lookup result is
 * nullable.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ISystemErrorService
{
    Task<PagedSystemErrorsDto> SearchAsync(SystemErrorQueryDto query, CancellationToken cancellationToken = default);
    Task<SystemErrorDetailDto?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default);
}
