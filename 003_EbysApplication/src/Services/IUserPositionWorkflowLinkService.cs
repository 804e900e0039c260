/*
 * Declares workflow hooks keyed by document id. One runs as a document advances to a step of some
 * signatory type. The other runs on approval or return state changes.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IUserPositionWorkflowLinkService
{
    Task HandleDocumentProgressAsync(
        Guid documentId,
        SignatoryType nextStepType,
        string performedBy,
        CancellationToken cancellationToken = default);

    Task HandleDocumentStateAsync(
        Guid documentId,
        bool approved,
        bool returned,
        string performedBy,
        CancellationToken cancellationToken = default);
}
