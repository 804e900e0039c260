/*
 * Keeps a user-position assignment's status in step with the approval document linked through its
 * ApprovalDocumentId. HandleDocumentProgressAsync moves it into proposal or signature flow as the
 * document's next step changes. HandleDocumentStateAsync settles it once the document is approved,
 * returned or rejected. Both write a history row tied to the document and save at once; documents
 * with no linked assignment are ignored.
 */
using Ebys.Domain.Interfaces;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public sealed class UserPositionWorkflowLinkService : IUserPositionWorkflowLinkService
{
    private readonly IUnitOfWork _uow;

    public UserPositionWorkflowLinkService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    public async Task HandleDocumentProgressAsync(Guid documentId, SignatoryType nextStepType, string performedBy, CancellationToken cancellationToken = default)
    {
        // Only the first assignment linked to the document is updated.
        var assignment = await _uow.UserPositions.FirstOrDefaultAsync(x => x.ApprovalDocumentId == documentId);
        if (assignment == null) return;
        // Every step type other than Proposal maps to signature flow.
        var target = nextStepType == SignatoryType.Proposal ? UserPositionStatus.InProposalFlow : UserPositionStatus.InSignatureFlow;
        // Repeating the current status is a no-op: no history row and no save.
        if (assignment.Status == target) return;
        var previous = assignment.Status;
        assignment.Status = target;
        assignment.UpdatedBy = performedBy;
        assignment.UpdatedDate = DateTime.UtcNow;
        _uow.UserPositions.Update(assignment);
        await AddHistoryAsync(assignment, previous, target, documentId, performedBy);
        await _uow.SaveChangesAsync(cancellationToken);
    }

    public async Task HandleDocumentStateAsync(Guid documentId, bool approved, bool returned, string performedBy, CancellationToken cancellationToken = default)
    {
        var assignment = await _uow.UserPositions.FirstOrDefaultAsync(x => x.ApprovalDocumentId == documentId);
        if (assignment == null) return;
        // Approval takes precedence over returned. For example, approved with StartAtUtc tomorrow
        // gives Approved, which ProcessDueAsync later makes Active; neither flag set gives
        // Rejected.
        var target = approved
            ? assignment.StartAtUtc <= DateTime.UtcNow ? UserPositionStatus.Active : UserPositionStatus.Approved
            : returned ? UserPositionStatus.ReturnedForCorrection : UserPositionStatus.Rejected;
        var previous = assignment.Status;
        assignment.Status = target;
        // Both timestamps are cleared when not applicable, so an approved assignment that has not
        // yet started has ApprovalCompletedAtUtc set but ActivatedAtUtc null.
        assignment.ApprovalCompletedAtUtc = approved ? DateTime.UtcNow : null;
        assignment.ActivatedAtUtc = target == UserPositionStatus.Active ? DateTime.UtcNow : null;
        assignment.AuthorizationVersion++;
        assignment.UpdatedBy = performedBy;
        assignment.UpdatedDate = DateTime.UtcNow;
        _uow.UserPositions.Update(assignment);
        await AddHistoryAsync(assignment, previous, target, documentId, performedBy);
        // There is no same-status check here, so every call writes a history row and saves.
        await _uow.SaveChangesAsync(cancellationToken);
    }

    private async Task AddHistoryAsync(Domain.Entities.UserPosition assignment, UserPositionStatus from, UserPositionStatus to, Guid documentId, string performedBy)
    {
        await _uow.UserPositionStatusHistory.AddAsync(new Domain.Entities.UserPositionStatusHistory { UserPositionId = assignment.Id, FromStatus = from, ToStatus = to, RelatedDocumentId = documentId, OccurredAtUtc = DateTime.UtcNow, CreatedBy = performedBy });
    }
}
