/*
 * Moves user-position assignments through time-driven status changes in one pass and saves once.
 * Approved assignments whose window has begun become Active, then Active or Approved ones whose
 * end has passed become Expired. Each change goes through TransitionAsync, which raises
 * AuthorizationVersion, stamps system audit fields and adds a history row. The returned count is
 * the number of transitions made.
 */
using Ebys.Domain.Interfaces;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public sealed class AdditionalPositionLifecycleService : IAdditionalPositionLifecycleService
{
    private readonly IUnitOfWork _uow;

    public AdditionalPositionLifecycleService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    public async Task<int> ProcessDueAsync(DateTime utcNow, CancellationToken cancellationToken = default)
    {
        var count = 0;
        var pending = await _uow.UserPositions.FindAsync(x => x.Status == UserPositionStatus.Approved && x.StartAtUtc <= utcNow && (x.EndAtUtc == null || x.EndAtUtc > utcNow));
        // ActivatedAtUtc is set here, after the shared transition step.
        foreach (var item in pending) { await TransitionAsync(item, UserPositionStatus.Active, utcNow, cancellationToken); item.ActivatedAtUtc = utcNow; count++; }
        var finished = await _uow.UserPositions.FindAsync(x => (x.Status == UserPositionStatus.Active || x.Status == UserPositionStatus.Approved) && x.EndAtUtc.HasValue && x.EndAtUtc <= utcNow);
        foreach (var item in finished) { await TransitionAsync(item, UserPositionStatus.Expired, utcNow, cancellationToken); item.EndedAtUtc = utcNow; count++; }
        // Nothing is saved when no transition happened; a cancellation thrown mid-loop leaves all
        // changes unsaved.
        if (count > 0) await _uow.SaveChangesAsync(cancellationToken);
        return count;
    }

    private async Task TransitionAsync(UserPosition item, UserPositionStatus target, DateTime utcNow, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var from = item.Status;
        item.Status = target;
        // Raising AuthorizationVersion changes the value that ActivePositionService copies into
        // each position context.
        item.AuthorizationVersion++;
        item.UpdatedBy = "system:lifecycle";
        item.UpdatedDate = utcNow;
        _uow.UserPositions.Update(item);
        await _uow.UserPositionStatusHistory.AddAsync(new Domain.Entities.UserPositionStatusHistory
        {
            UserPositionId = item.Id, FromStatus = from, ToStatus = target, OccurredAtUtc = utcNow, CreatedBy = "system:lifecycle"
        });
    }
}
