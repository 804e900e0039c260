/*
 * Resolves an inbox work item id into a review view of its document, first by looking the id up as
 * a document signatory entry, then as a document route. Each branch checks that the caller may see
 * the item and loads the document. It works out whether the caller can act on the item now, then
 * fills a DocumentReviewDto with the matching inbox action.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public partial class WorkflowService : IWorkflowService
{
    public async Task<DocumentReviewDto?> GetReviewByWorkItemIdAsync(
        Guid workItemId,
        Guid userId,
        bool canViewAllDocuments)
    {
        var signatory = await _uow.DocumentSignatories.GetByIdAsync(workItemId);
        // A signatory that belongs to someone else, seen by a caller without view-all rights, is
        // not rejected here; the same id is then tried as a route.
        if (signatory is not null && (signatory.UserId == userId || canViewAllDocuments))
        {
            // The assigned signatory skips the document-level check; a view-all caller still has
            // to pass it.
            var canViewDocument = signatory.UserId == userId
                || await _documentService.CanViewDocumentAsync(signatory.DocumentId, userId, canViewAllDocuments);

            if (!canViewDocument)
            {
                return null;
            }

            var signatoryDocument = await _documentService.GetByIdAsync(signatory.DocumentId);
            if (signatoryDocument is null)
            {
                return null;
            }

            var allDocumentSignatories = await _uow.DocumentSignatories.FindAsync(s => s.DocumentId == signatory.DocumentId);
            // True when this user also holds an earlier slot in the same chain that is already
            // Approved or SignedAndDispatched. For example, with an approved slot at Order 1, the
            // Order 3 item is not pending.
            var isCurrentSignatory = allDocumentSignatories
                .OrderBy(s => s.Order)
                .ToList()
                .Any(s => s.UserId == userId
                    && s.Order < signatory.Order
                    && (s.Status == SignatoryStatus.Approved || s.Status == SignatoryStatus.SignedAndDispatched));

            var isPending = signatory.UserId == userId
                && !isCurrentSignatory
                && signatory.Status == SignatoryStatus.Pending
                && signatoryDocument.Status == DocumentStatus.UnderReview;

            return new DocumentReviewDto(workItemId, signatoryDocument, false, isPending)
            {
                SignatoryId = signatory.Id,
                SignatoryType = signatory.SignatoryType,
                InboxActionType = signatory.SignatoryType == SignatoryType.Approval
                    ? InboxActionType.ActiveSignatory
                    : InboxActionType.ActiveParaph,
                ActionLabel = signatory.SignatoryType == SignatoryType.Approval
                    ? "İmzala / Onayla"
                    : "Parafla / Onayla"
            };
        }

        // The id did not resolve to a usable signatory entry, so it is read as a route id.
        var route = await _uow.DocumentRoutes.GetByIdAsync(workItemId);
        if (route is null || (route.TargetUserId != userId && !canViewAllDocuments))
        {
            return null;
        }

        var routeDocument = await _documentService.GetByIdAsync(route.DocumentId);
        if (routeDocument is null)
        {
            return null;
        }

        // A view-all caller who is not the route target gets a review that is not pending.
        var isPendingRoute = route.TargetUserId == userId && route.Status == DocumentRouteStatus.Pending && routeDocument.Status == DocumentStatus.UnderReview;
        return new DocumentReviewDto(workItemId, routeDocument, true, isPendingRoute)
        {
            RouteId = route.Id,
            InboxActionType = InboxActionType.IncomingRoute,
            ActionLabel = "Havale Yap",
            CurrentTargetDisplay = await BuildRouteDisplayAsync(route),
            ReturnTargets = await GetReturnTargetsForProcessAsync(routeDocument, route)
        };
    }
}
