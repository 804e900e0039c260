/*
 * Declares a register search that takes a query DTO and an optional cancellation token and returns
 * a read-only list.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDocumentRegisterService
{
    Task<IReadOnlyList<DocumentRegisterItemDto>> SearchAsync(
        DocumentRegisterQueryDto query,
        CancellationToken cancellationToken = default);
}
