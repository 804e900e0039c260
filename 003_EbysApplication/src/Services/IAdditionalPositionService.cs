/*
 * Reads, creates and cancels additional positions. The write calls take the acting user's id, the
 * position that user acted in (null when none) and a performedBy name. Lookup by id returns null
 * when there is no match.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IAdditionalPositionService
{
    Task<IReadOnlyList<UserPositionSummaryDto>> GetAllAsync(CancellationToken cancellationToken = default);
    Task<UserPositionSummaryDto?> GetByIdAsync(Guid id, CancellationToken cancellationToken = default);

    Task<UserPositionSummaryDto> CreateAsync(
        CreateAdditionalPositionDto dto,
        Guid performedByUserId,
        Guid? performedInUserPositionId,
        string performedBy,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Cancelling takes the same three actor arguments as CreateAsync, and they appear in the same
    /// order.
    /// </summary>
    Task CancelAsync(Guid id, Guid performedByUserId, Guid? performedInUserPositionId, string performedBy, CancellationToken cancellationToken = default);
}
