/*
 * Works out who a routed document can be returned to, and whether its owner may still withdraw it.
 * Return targets come from the document owner and from the user targeted by the parent route. The
 * current route's target and duplicate entries are left out. The withdrawal check depends on
 * document type: incoming documents are judged by their routes, and other documents by their
 * signatories and recorded workflow actions. Both methods only read through the `_uow`
 * repositories.
 */
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Microsoft.Extensions.Logging;
using Ebys.Application.DTOs;

namespace Ebys.Application.Services
{
    public partial class WorkflowService : IWorkflowService
    {
        public async Task<List<WorkflowReturnTargetDto>> GetReturnTargetsForProcessAsync(
            DocumentDto document,
            DocumentRoute route)
        {
            var result = new List<WorkflowReturnTargetDto>();

            // Only the DTO's Id is used; the owner comes from the stored entity.
            var doc = await _uow.Documents.GetByIdAsync(document.Id);

            if (doc?.OwnerUserId is not null)
            {
                var owner = await _uow.Users.GetByIdAsync(doc.OwnerUserId.Value);

                // Leaves out the owner when they are the route's current target, so nobody is
                // offered a return to themselves.
                if (owner is not null && owner.Id != route.TargetUserId)
                {
                    result.Add(new WorkflowReturnTargetDto(
                        owner.Id,
                        $"Oluşturan kullanıcı: {owner.FullName}",
                        route.RouteType));
                }
            }

            if (route.ParentRouteId is not null)
            {
                var parentRoute = await _uow.DocumentRoutes.GetByIdAsync(route.ParentRouteId.Value);

                // The All check stops a duplicate entry when the parent route's target is the
                // owner already added.
                if (parentRoute is not null &&
                    parentRoute.TargetUserId != route.TargetUserId &&
                    result.All(x => x.UserId != parentRoute.TargetUserId))
                {
                    var parentUser = await _uow.Users.GetByIdAsync(parentRoute.TargetUserId);

                    if (parentUser is not null)
                    {
                        // Carries the parent route's RouteType, while the owner entry carries the
                        // current route's.
                        result.Add(new WorkflowReturnTargetDto(
                            parentUser.Id,
                            $"Bir önceki kişi: {parentUser.FullName}",
                            parentRoute.RouteType));
                    }
                }
            }

            return result;
        }

        public async Task<bool> CanWithdrawDocumentAsync(Guid documentId, Guid performedByUserId)
        {
            var doc = await _uow.Documents.GetByIdAsync(documentId);

            // A missing document, a caller who is not the owner, or any status other than
            // InProgress gives false.
            if (doc is null ||
                doc.OwnerUserId != performedByUserId ||
                doc.Status != DocumentStatus.InProgress)
            {
                return false;
            }

            if (doc.DocumentType == DocumentType.Incoming)
            {
                var routes = (await _uow.DocumentRoutes.FindAsync(x => x.DocumentId == documentId)).ToList();

                // With no routes this returns false; otherwise every route must still be Active
                // and have no ActionDate.
                return routes.Any() &&
                       routes.All(x => x.Status == DocumentRouteStatus.Active && x.ActionDate is null);
            }

            var signatories = (await _uow.DocumentSignatories.FindAsync(x => x.DocumentId == documentId)).ToList();

            // Having no signatories, or any signatory who has already acted, blocks withdrawal.
            if (!signatories.Any() || signatories.Any(x => x.ActionDate is not null))
                return false;

            // Signatory actions other than Comment and Submit count as decisions, and any such
            // decision blocks withdrawal.
            var decisionActions = (await _uow.DocumentWorkflowActions.FindAsync(x =>
                x.DocumentId == documentId &&
                x.SignatoryId != null &&
                x.ActionType != DocumentWorkflowActionType.Comment &&
                x.ActionType != DocumentWorkflowActionType.Submit)).ToList();

            return !decisionActions.Any();
        }
    }
}
