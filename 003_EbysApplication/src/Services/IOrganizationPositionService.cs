/*
 * Declares listing and creating organization positions, and resolving a chain of ids from one
 * position.
 */
namespace Ebys.Application.Services;

public interface IOrganizationPositionService
{
    Task<IReadOnlyList<DTOs.OrganizationPositionDto>> GetAllAsync(CancellationToken cancellationToken = default);
    Task<DTOs.OrganizationPositionDto> CreateAsync(DTOs.CreateOrganizationPositionDto dto, string performedBy, CancellationToken cancellationToken = default);
    /// <summary>
    /// The levelCount argument bounds how many levels of the chain are requested.
    /// </summary>
    Task<IReadOnlyList<Guid>> ResolveManagerChainAsync(Guid organizationPositionId, int levelCount, CancellationToken cancellationToken = default);
}
