/*
 * Carries out user actions on incoming documents: forwarding, returning, filing, drafting a reply,
 * and cancelling. It also covers owner cancellation of documents and bulk approval of signatory
 * records. Forward, return and incoming cancel follow the same path: load the route, require the
 * caller to be its active target, require the document to be an incoming document in DisIslemde,
 * update the route, then log, notify and save through the shared unit of work `_uow`. Incoming
 * automation runs only after that save. The reply draft and owner cancel wrap their work in an
 * explicit transaction. Bulk approval sends each signatory through ProcessActionAsync and collects
 * a result per item.
 */
using System.Linq.Expressions;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public partial class WorkflowService : IWorkflowService
{
    /// <summary>
    /// Closes the caller's active route and opens one child route per resolved target, each linked
    /// back through ParentRouteId. The self-target check runs inside the loop, after the parent has
    /// been marked Completed, but before this method's SaveChangesAsync.
    /// </summary>
    public async Task ForwardIncomingAsync(Guid routeId, List<CreateDocumentRouteTargetDto> targets, string note, Guid performedByUserId, string performedBy)
    {
        var route = await _uow.DocumentRoutes.GetByIdAsync(routeId)
            ?? throw new InvalidOperationException("Havale kaydı bulunamadı.");
        // Only the user the route is addressed to may forward it; anyone else gets
        // UnauthorizedAccessException rather than InvalidOperationException.
        if (route.TargetUserId != performedByUserId) throw new UnauthorizedAccessException("Bu gelen evrakı havale etme yetkiniz yok.");
        // Completed, returned or cancelled routes cannot be forwarded again.
        if (route.Status != DocumentRouteStatus.Active) throw new InvalidOperationException("Sadece aktif gelen evrak kayıtları havale edilebilir.");

        var document = await _uow.Documents.GetByIdAsync(route.DocumentId)
            ?? throw new InvalidOperationException("Belge bulunamadı.");
        // Both conditions must hold: the document must be an incoming document and also be in
        // DisIslemde status.
        if (document.DocumentType != DocumentType.GelenEvrak || document.Status != DocumentStatus.DisIslemde)
            throw new InvalidOperationException("Belge aktif gelen evrak akışında değil.");

        // A null list counts as empty, and entries with neither a user nor a department are
        // dropped. For example, [{no user, no department}, {department D}] leaves one target; if
        // none remain, the method throws before anything changes.
        var normalizedTargets = (targets ?? new List<CreateDocumentRouteTargetDto>())
            .Where(x => x.UserId.HasValue || x.DepartmentId.HasValue)
            .ToList();
        if (!normalizedTargets.Any()) throw new InvalidOperationException("En az bir birim veya kullanıcı seçmelisiniz.");

        // The parent route is closed first. A blank note keeps the route's existing note, and any
        // other note is trimmed.
        route.Status = DocumentRouteStatus.Completed;
        route.ActionDate = DateTime.UtcNow;
        route.Note = string.IsNullOrWhiteSpace(note) ? route.Note : note.Trim();
        route.UpdatedBy = performedBy;
        _uow.DocumentRoutes.Update(route);

        // The actor context is read once, and its ActiveUserPositionId is stamped on every child
        // route as the creator's position.
        var actorContext = await _userActorService.GetCurrentAsync();
        // Targets are resolved from the DTOs into concrete users, so the self check below applies
        // to the resolved user, including one reached through a department.
        foreach (var target in await ResolveRouteTargetsAsync(normalizedTargets))
        {
            if (target.TargetUserId == performedByUserId) throw new InvalidOperationException("Belge kendinize havale edilemez.");
            // If no current position is found, both position ids on the child route stay null.
            var currentPosition = await ResolveCurrentUserPositionAsync(target.TargetUserId);

            // The child route's Note holds the target's display text; the caller's forwarding note
            // goes into the workflow log instead.
            var childRoute = new DocumentRoute
            {
                DocumentId = document.Id,
                TargetUserId = target.TargetUserId,
                TargetUserPositionId = currentPosition?.UserPosition.Id,
                TargetOrganizationPositionId = currentPosition?.OrganizationPosition.Id,
                TargetDepartmentId = target.TargetDepartmentId,
                ParentRouteId = route.Id,
                CreatedByUserId = performedByUserId,
                CreatedByUserPositionId = actorContext.ActiveUserPositionId,
                RouteType = target.RouteType,
                Status = DocumentRouteStatus.Active,
                Note = target.DisplayText,
                CreatedBy = performedBy
            };

            await _uow.DocumentRoutes.AddAsync(childRoute);
            await LogWorkflowActionAsync(
                document.Id,
                performedByUserId,
                DocumentWorkflowActionType.Routed,
                BuildRouteLogNote(target.RouteType, note, target.TargetUserName),
                null,
                target.TargetUserId,
                performedBy);
            // The notification links to the review page of the new child route, not the parent.
            await CreateNotificationAsync(
                target.TargetUserId,
                "Gelen Evrak Havale Edildi",
                $"{document.DocumentNumber} numaralı \"{document.Subject}\" konulu gelen evrak {GetRouteTypeLabel(target.RouteType).ToLowerInvariant()} için size havale edildi.",
                $"/Workflow/Review/{childRoute.Id}",
                performedBy);
        }

        // One save persists the parent update and all child routes. Automation runs afterwards
        // with the DocumentRouted trigger and the Routed action.
        await _uow.SaveChangesAsync();
        await ExecuteIncomingAutomationAsync(document, AutomationTriggerType.DocumentRouted, DocumentWorkflowActionType.Routed, performedByUserId, performedBy);
    }

    /// <summary>
    /// Sends the incoming document back to an earlier participant: the caller's route becomes
    /// Returned and a new active route is opened for the chosen user.
    /// </summary>
    public async Task ReturnIncomingAsync(Guid routeId, Guid targetUserId, string note, Guid performedByUserId, string performedBy)
    {
        var route = await _uow.DocumentRoutes.GetByIdAsync(routeId)
            ?? throw new InvalidOperationException("Havale kaydı bulunamadı.");
        if (route.TargetUserId != performedByUserId) throw new UnauthorizedAccessException("Bu gelen evrakı iade etme yetkiniz yok.");
        if (route.Status != DocumentRouteStatus.Active) throw new InvalidOperationException("Sadece aktif gelen evrak kayıtları iade edilebilir.");

        var document = await _uow.Documents.GetByIdAsync(route.DocumentId)
            ?? throw new InvalidOperationException("Belge bulunamadı.");
        if (document.DocumentType != DocumentType.GelenEvrak || document.Status != DocumentStatus.DisIslemde)
            throw new InvalidOperationException("Belge aktif gelen evrak akışında değil.");

        // The full document detail is loaded because GetReturnTargetsForProcessAsync works from
        // the detail together with the current route.
        var detail = await _documentService.GetByIdAsync(document.Id)
            ?? throw new InvalidOperationException("Belge bulunamadı.");
        var validReturns = await GetReturnTargetsForProcessAsync(detail, route);
        // The chosen user must appear among the computed return targets; the message names these
        // as the creator or the previous person.
        if (!validReturns.Any(x => x.UserId == targetUserId))
            throw new InvalidOperationException("Evrak yalnızca oluşturan kullanıcıya veya bir önceki kişiye iade edilebilir.");
        if (targetUserId == performedByUserId) throw new InvalidOperationException("Belge kendinize iade edilemez.");

        // Unlike forwarding, the route note is overwritten with the given note even when that note
        // is blank.
        route.Status = DocumentRouteStatus.Returned;
        route.ActionDate = DateTime.UtcNow;
        route.Note = note;
        route.UpdatedBy = performedBy;
        _uow.DocumentRoutes.Update(route);

        // The target user is loaded for the name used in the log note; a missing user aborts the
        // call before any save.
        var targetUser = await _uow.Users.GetByIdAsync(targetUserId)
            ?? throw new InvalidOperationException("İade edilecek kullanıcı bulunamadı.");
        var actorContext = await _userActorService.GetCurrentAsync();
        var returnToPosition = await ResolveCurrentUserPositionAsync(targetUserId);
        // The return route keeps the original RouteType and has no department.
        var returnRoute = new DocumentRoute
        {
            DocumentId = document.Id,
            TargetUserId = targetUserId,
            TargetUserPositionId = returnToPosition?.UserPosition.Id,
            TargetOrganizationPositionId = returnToPosition?.OrganizationPosition.Id,
            TargetDepartmentId = null,
            ParentRouteId = route.Id,
            CreatedByUserId = performedByUserId,
            CreatedByUserPositionId = actorContext.ActiveUserPositionId,
            RouteType = route.RouteType,
            Status = DocumentRouteStatus.Active,
            Note = note,
            CreatedBy = performedBy
        };
        await _uow.DocumentRoutes.AddAsync(returnRoute);
        await LogWorkflowActionAsync(
            document.Id,
            performedByUserId,
            DocumentWorkflowActionType.Returned,
            BuildRouteLogNote(route.RouteType, note, targetUser.FullName),
            null,
            targetUserId,
            performedBy);
        await CreateNotificationAsync(
            targetUserId,
            "Gelen Evrak İade Edildi",
            $"{document.DocumentNumber} numaralı \"{document.Subject}\" konulu gelen evrak {GetRouteTypeLabel(route.RouteType).ToLowerInvariant()} akışından size iade edildi.",
            $"/Workflow/Review/{returnRoute.Id}",
            performedBy);

        await _uow.SaveChangesAsync();
        // Automation uses the same DocumentRouted trigger as forwarding, with Returned as the
        // action.
        await ExecuteIncomingAutomationAsync(document, AutomationTriggerType.DocumentRouted, DocumentWorkflowActionType.Returned, performedByUserId, performedBy);
    }

    /// <summary>
    /// The ownership and pending checks happen in EnsurePendingIncomingRouteOwnershipAsync, which
    /// returns the document. The filing itself is FileIncomingCoreAsync, which the reply-draft path
    /// also uses.
    /// </summary>
    public async Task FileIncomingAsync(Guid routeId, string note, Guid performedByUserId, string performedBy)
    {
        var route = await _uow.DocumentRoutes.GetByIdAsync(routeId)
            ?? throw new InvalidOperationException("Havale kaydı bulunamadı.");
        var document = await EnsurePendingIncomingRouteOwnershipAsync(route, performedByUserId);
        await FileIncomingCoreAsync(route, document, note, performedByUserId, performedBy);
    }

    /// <summary>
    /// Creates a draft reply to an incoming document and, by default, files the incoming route in
    /// the same transaction.
    /// </summary>
    public async Task<DocumentDto> CreateIncomingReplyDraftAsync(Guid routeId, DocumentType replyDocumentType, Guid performedByUserId, string performedBy, bool autoFile = true)
    {
        // Only Giden or Ic are accepted as reply types.
        if (replyDocumentType is not (DocumentType.Giden or DocumentType.Ic))
            throw new InvalidOperationException("Cevap yazısı yalnız kurum içi veya kurum dışı yazışma türünde oluşturulabilir.");

        var route = await _uow.DocumentRoutes.GetByIdAsync(routeId)
            ?? throw new InvalidOperationException("Havale kaydı bulunamadı.");
        // The ownership check and the letterhead lookup run before the transaction starts, so a
        // failure there needs no rollback.
        var incomingDocument = await EnsurePendingIncomingRouteOwnershipAsync(route, performedByUserId);
        var letterheadId = await ResolveDefaultLetterheadIdAsync();

        await _uow.BeginTransactionAsync();
        try
        {
            // The draft copies the confidentiality level, uses the incoming source as recipient,
            // prefixes the subject, and starts with an empty body and no signatories. It has one
            // interest item that points at the incoming document. When IncomingSource is null, the
            // fallback text fills only the fourth constructor argument; RecipientText stays null.
            var replyDraft = await _documentService.SaveDraftAsync(new CreateDocumentDto(
                replyDocumentType,
                incomingDocument.ConfidentialityLevel,
                "Resmi Yazışma",
                incomingDocument.IncomingSource ?? "Kurum Dışı Yazışma",
                "Cevap: " + incomingDocument.Subject,
                null,
                "<p></p>",
                new List<CreateDocumentSignatoryDto>())
            {
                LetterheadId = letterheadId,
                RecipientText = incomingDocument.IncomingSource,
                InterestItems = new List<CreateDocumentInterestDto>
                {
                    new(incomingDocument.Id, null, incomingDocument.DocumentNumber + " sayılı gelen evrak", 1)
                }
            }, performedByUserId, performedBy);

            // When autoFile is false, the incoming route stays open and only the draft is created.
            if (autoFile)
                await FileIncomingCoreAsync(route, incomingDocument, "Cevap yazısı oluşturuldu: " + replyDraft.DocumentNumber, performedByUserId, performedBy);

            // The commit covers both the draft and the filing. Any exception rolls both back and
            // is rethrown.
            await _uow.CommitAsync();
            return replyDraft;
        }
        catch
        {
            await _uow.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Cancels a draft or in-approval document at its owner's request. Incoming documents past
    /// Taslak are rejected here and go through CancelIncomingAsync instead.
    /// </summary>
    public async Task CancelDocumentAsync(Guid documentId, string note, Guid performedByUserId, string performedBy)
    {
        var document = await _uow.Documents.GetByIdAsync(documentId)
            ?? throw new InvalidOperationException("Belge bulunamadı.");
        if (document.DocumentType == DocumentType.GelenEvrak && document.Status != DocumentStatus.Taslak)
            throw new InvalidOperationException("Aktif gelen evraklar yalnızca işlem sahibi tarafından iptal edilebilir.");

        // Only the document owner may cancel.
        if (document.OwnerUserId != performedByUserId)
            throw new UnauthorizedAccessException("Bu belgeyi iptal etme yetkiniz yok.");
        if (document.Status is not (DocumentStatus.Taslak or DocumentStatus.Onayda))
            throw new InvalidOperationException("Sadece taslak veya onay sürecindeki belgeler iptal edilebilir.");

        await _uow.BeginTransactionAsync();
        try
        {
            // Pending signatories are read before the status change. Only their Note and UpdatedBy
            // are changed below.
            var activeSignatories = (await _uow.DocumentSignatories.FindAsync(s => s.DocumentId == documentId && s.Status == SignatoryStatus.Bekliyor)).ToList();

            document.Status = DocumentStatus.Iptal;
            document.UpdatedBy = performedBy;
            _uow.Documents.Update(document);

            foreach (var signatory in activeSignatories)
            {
                // Every pending signatory gets the same note, and a blank note becomes a default
                // text.
                signatory.Note = string.IsNullOrWhiteSpace(note) ? "Belge iptal edildi." : note.Trim();
                signatory.UpdatedBy = performedBy;
                _uow.DocumentSignatories.Update(signatory);

                // The caller is not notified about their own cancellation.
                if (signatory.UserId != performedByUserId)
                {
                    await CreateNotificationAsync(
                        signatory.UserId,
                        "Belge İptal Edildi",
                        $"{document.DocumentNumber} numaralı \"{document.Subject}\" konulu belge iptal edildi.",
                        $"/Document/View/{document.Id}",
                        performedBy);
                }
            }

            await LogWorkflowActionAsync(document.Id, performedByUserId, DocumentWorkflowActionType.Cancelled, note, null, null, performedBy);
            // The position-link handling is optional and is skipped when that service is null.
            if (_userPositionWorkflowLinkService is not null)
                await _userPositionWorkflowLinkService.HandleDocumentStateAsync(document.Id, approved: false, returned: false, performedBy);
            // The save comes before the artifact and automation steps, so those see the cancelled
            // state. A throw from them still rolls back the whole transaction.
            await _uow.SaveChangesAsync();
            await _documentArtifactService.CreateStatusAsync(document.Id, DocumentArtifactKind.Cancelled, performedBy);
            await ExecuteWorkflowAutomationAsync(document, DocumentWorkflowActionType.Cancelled, performedByUserId, performedBy);
            await _uow.CommitAsync();
        }
        catch
        {
            await _uow.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Lets the current target of an active route cancel the whole incoming document, closing every
    /// open route on it.
    /// </summary>
    public async Task CancelIncomingAsync(Guid routeId, string note, Guid performedByUserId, string performedBy)
    {
        var route = await _uow.DocumentRoutes.GetByIdAsync(routeId)
            ?? throw new InvalidOperationException("Havale kaydı bulunamadı.");
        if (route.TargetUserId != performedByUserId) throw new UnauthorizedAccessException("Bu gelen evrakı iptal etme yetkiniz yok.");
        if (route.Status != DocumentRouteStatus.Active) throw new InvalidOperationException("Sadece aktif gelen evrak kayıtları iptal edilebilir.");

        var document = await _uow.Documents.GetByIdAsync(route.DocumentId)
            ?? throw new InvalidOperationException("Belge bulunamadı.");
        if (document.DocumentType != DocumentType.GelenEvrak || document.Status != DocumentStatus.DisIslemde)
            throw new InvalidOperationException("Belge aktif gelen evrak akışında değil.");

        // All active routes of the document are collected, including the caller's own route.
        var openRoutes = (await _uow.DocumentRoutes.FindAsync(x => x.DocumentId == document.Id && x.Status == DocumentRouteStatus.Active)).ToList();
        document.Status = DocumentStatus.Iptal;
        document.UpdatedBy = performedBy;
        _uow.Documents.Update(document);

        foreach (var activeRoute in openRoutes)
        {
            // Every open route is set to Cancelled with the same timestamp source and note.
            activeRoute.Status = DocumentRouteStatus.Cancelled;
            activeRoute.ActionDate = DateTime.UtcNow;
            activeRoute.Note = note;
            activeRoute.UpdatedBy = performedBy;
            _uow.DocumentRoutes.Update(activeRoute);
        }

        await LogWorkflowActionAsync(document.Id, performedByUserId, DocumentWorkflowActionType.Cancelled, note, null, null, performedBy);

        // Notifies the targets of the open routes plus the owner, excluding the caller, with each
        // user counted once. Example: routes to A, B and the caller C, with A as owner, notify A
        // and B once each.
        var notifyUsers = openRoutes.Select(x => x.TargetUserId)
            .Concat(document.OwnerUserId.HasValue ? new[] { document.OwnerUserId.Value } : Array.Empty<Guid>())
            .Where(x => x != performedByUserId)
            .Distinct()
            .ToList();
        foreach (var userId in notifyUsers)
        {
            await CreateNotificationAsync(
                userId,
                "Belge İptal Edildi",
                $"{document.DocumentNumber} numaralı \"{document.Subject}\" konulu gelen evrak iptal edildi.",
                $"/Document/View/{document.Id}",
                performedBy);
        }

        // There is no explicit transaction here: one save, then the artifact, then the automation.
        await _uow.SaveChangesAsync();
        await _documentArtifactService.CreateStatusAsync(document.Id, DocumentArtifactKind.Cancelled, performedBy);
        await ExecuteIncomingAutomationAsync(document, AutomationTriggerType.DocumentRouted, DocumentWorkflowActionType.Cancelled, performedByUserId, performedBy);
    }

    /// <summary>
    /// Approves many signatory records in one call; each item succeeds or fails independently.
    /// </summary>
    public async Task<BulkWorkflowApproveResultDto> ProcessBulkApprovalAsync(
        BulkWorkflowApproveRequestDto dto,
        Guid performedByUserId,
        string performedBy)
    {
        ArgumentNullException.ThrowIfNull(dto);

        // A null list counts as empty, Guid.Empty is removed, and duplicates are dropped in
        // first-seen order. Example: [X, Empty, X, Y] becomes [X, Y].
        var signatoryIds = (dto.SignatoryIds ?? new List<Guid>())
            .Where(x => x != Guid.Empty)
            .Distinct()
            .ToList();

        var results = new List<BulkWorkflowApproveItemResultDto>();

        // Each query is skipped when there are no ids to load.
        var signatories = signatoryIds.Count == 0
            ? new List<DocumentSignatory>()
            : (await _uow.DocumentSignatories.FindAsync(x => signatoryIds.Contains(x.Id))).ToList();

        var signatoryMap = signatories.ToDictionary(x => x.Id);

        var documentIds = signatoryMap.Values
            .Select(x => x.DocumentId)
            .Distinct()
            .ToList();

        var documents = documentIds.Count == 0
            ? new List<Document>()
            : (await _uow.Documents.FindAsync(x => documentIds.Contains(x.Id))).ToList();

        // Documents are batch-loaded only to fill in the document numbers shown in the results.
        var documentMap = documents.ToDictionary(x => x.Id);

        // Items are processed in request order.
        foreach (var signatoryId in signatoryIds)
        {
            DocumentSignatory? signatory;
            // An unknown id is reported as a failure with an empty document id and an empty
            // number.
            if (!signatoryMap.TryGetValue(signatoryId, out signatory))
            {
                results.Add(new BulkWorkflowApproveItemResultDto(
                    signatoryId,
                    Guid.Empty,
                    string.Empty,
                    false,
                    "İmza/paraf kaydı bulunamadı."));
                continue;
            }

            Document? currentDocument;
            // A missing document yields an empty number but does not fail the item.
            var documentNumber = documentMap.TryGetValue(signatory.DocumentId, out currentDocument)
                ? currentDocument.DocumentNumber
                : string.Empty;

            try
            {
                // Each item goes through the single-action path with the shared note from the
                // request.
                await ProcessActionAsync(
                    new WorkflowActionDto(signatoryId, true, null, dto.Note),
                    performedByUserId,
                    performedBy);

                results.Add(new BulkWorkflowApproveItemResultDto(
                    signatoryId,
                    signatory.DocumentId,
                    documentNumber,
                    true,
                    "Onaylandı."));
            }
            catch (Exception ex)
            {
                // Any exception is recorded as that item's failure message and the loop continues.
                // Earlier successful items stay in effect.
                results.Add(new BulkWorkflowApproveItemResultDto(
                    signatoryId,
                    signatory.DocumentId,
                    documentNumber,
                    false,
                    ex.Message));
            }
        }

        // Example: with 3 ids, one not found and one that throws, the result is 1 success and 2
        // failures, and the reported total is the deduplicated id count.
        var successCount = results.Count(x => x.Success);
        var failureCount = results.Count - successCount;

        return new BulkWorkflowApproveResultDto(
            signatoryIds.Count,
            successCount,
            failureCount,
            results);
    }
}
