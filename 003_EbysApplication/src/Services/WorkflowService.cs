/*
 * Moves documents through their approval lifecycle: submitting drafts to ordered signatories,
 * dispatching incoming correspondence along its routes, advancing physically prepared documents
 * through print and wet-signature stages, withdrawing, and forwarding a pending signing step to
 * another user. Each public method loads its entity through the shared unit of work and rejects
 * calls whose document type, status or caller does not fit before changing anything. Submission,
 * dispatch and wet-signature completion save the status change and create an artifact inside one
 * unit-of-work transaction. Notifications, e-mail and automation run afterwards, with their own
 * SaveChangesAsync. Methods return the reloaded document DTO or a physical result built from the
 * updated entity.
 */
using FluentValidation;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services
{
    public partial class WorkflowService : IWorkflowService
    {
        /// <summary>
        /// Shared unit of work behind every repository read and write and every transaction here.
        /// Each method follows its Update calls with SaveChangesAsync.
        /// </summary>
        private readonly IUnitOfWork _uow;
        private readonly IAutomationExecutionService _automationExecutionService;
        private readonly IDocumentService _documentService;
        private readonly IDocumentArtifactService _documentArtifactService;
        private readonly IDocumentDeadlineService _documentDeadlineService;
        private readonly IUserActorService _userActorService;
        private readonly IUserProxyService _userProxyService;
        private readonly IEmailNotificationSender _emailSender;
        private readonly IAuditService _auditService;
        /// <summary>
        /// Optional dependency: the constructor defaults it to null, so any use must allow for a
        /// missing service.
        /// </summary>
        private readonly IUserPositionWorkflowLinkService _userPositionWorkflowLinkService;

        public WorkflowService(
            IUnitOfWork uow,
            IAutomationExecutionService automationExecutionService,
            IDocumentService documentService,
            IDocumentArtifactService documentArtifactService,
            IDocumentDeadlineService documentDeadlineService,
            IUserActorService userActorService,
            IUserProxyService userProxyService,
            IEmailNotificationSender emailSender,
            IAuditService auditService,
            IUserPositionWorkflowLinkService? userPositionWorkflowLinkService = null)
        {
            _uow = uow;
            _automationExecutionService = automationExecutionService;
            _documentService = documentService;
            _documentArtifactService = documentArtifactService;
            _documentDeadlineService = documentDeadlineService;
            _userActorService = userActorService;
            _userProxyService = userProxyService;
            _emailSender = emailSender;
            _auditService = auditService;
            _userPositionWorkflowLinkService = userPositionWorkflowLinkService;
        }

        /// <summary>
        /// Submits a digital outgoing document to its signatories. It checks preparation mode, type
        /// and status, requires at least one signatory, then commits the status and signatory reset
        /// together with the submitted artifact. Only after that does it log, notify, e-mail and
        /// run automation, and it returns the document as re-read by the document service.
        /// </summary>
        public async Task<DocumentDto> SendForApprovalAsync(Guid documentId, string performedBy)
        {
            var doc = await _uow.Documents.GetByIdAsync(documentId)
                ?? throw new InvalidOperationException("Belge bulunamadı.");

            // Physically prepared documents follow the print and wet-signature methods instead, so
            // they are refused here.
            if (doc.PreparationMode.IsPhysical())
                throw new InvalidOperationException("Zorunlu hâl ve olağanüstü durum belgeleri dijital onay akışına gönderilemez.");

            if (doc.DocumentType == DocumentType.IncomingCorrespondence)
                throw new InvalidOperationException("Gelen evraklar için onaya gönder yerine havale akışı kullanılmalıdır.");

            // Rejected and Withdrawn are accepted as well as Draft, so a document can be
            // resubmitted after either outcome.
            if (doc.Status is not (DocumentStatus.Draft or DocumentStatus.Rejected or DocumentStatus.Withdrawn))
                throw new InvalidOperationException("Sadece taslak, geri çekilen veya reddedilen belgeler onaya gönderilebilir.");

            // Sorted by Order so the first element is the earliest step. Several signatories may
            // share an Order, and the notification loop below relies on that.
            var signatories = (await _uow.DocumentSignatories
                .FindAsync(s => s.DocumentId == documentId))
                .OrderBy(s => s.Order)
                .ToList();

            if (!signatories.Any())
                throw new InvalidOperationException("Onaya göndermek için en az bir imzacı eklenmelidir.");

            await _uow.BeginTransactionAsync();
            try
            {
                doc.Status = DocumentStatus.PendingApproval;
                doc.UpdatedBy = performedBy;
                _uow.Documents.Update(doc);

                // Every signatory is reset to Pending with its action date and rejection reason
                // cleared. A resubmitted document therefore restarts the whole chain, and earlier
                // approvals or a rejection do not carry over.
                foreach (var sig in signatories)
                {
                    sig.Status = SignatoryStatus.Pending;
                    sig.ActionDate = null;
                    sig.RejectionReason = null;
                    _uow.DocumentSignatories.Update(sig);
                }

                // Saved inside the transaction before CreateSubmittedAsync, so a failure while
                // creating the artifact rolls back the status change too.
                await _uow.SaveChangesAsync();
                await _documentArtifactService.CreateSubmittedAsync(documentId, performedBy);
                await _uow.CommitAsync();
            }
            catch
            {
                // On any failure the transaction is rolled back and the exception rethrown, so no
                // log, notification, e-mail or automation runs for a submission that did not
                // commit.
                await _uow.RollbackAsync();
                throw;
            }

            // Lowest Order after the sort. For ties it is whichever tied row came first from
            // FindAsync, because OrderBy keeps input order.
            var first = signatories.First();
            // The Submit log entry needs an owner id, so documents without an owner get no log
            // entry here.
            if (doc.OwnerUserId.HasValue)
            {
                await LogWorkflowActionAsync(doc.Id, doc.OwnerUserId.Value, DocumentWorkflowActionType.Submit, null, first.Id, first.UserId, performedBy);
            }

            // Notifications, e-mail and automation come after the commit. A failure here leaves
            // the document in PendingApproval. Every signer at the first order is notified.
            foreach (var sig in signatories.Where(s => s.Order == first.Order))
                await CreateNotificationAsync(
                    sig.UserId,
                    "Belge İmza Bekliyor",
                    $"{doc.DocumentNumber} numaralı \"{doc.Subject}\" konulu belge imzanızı bekliyor.",
                    $"/Workflow/Review/{sig.Id}",
                    performedBy);

            // Persists the notifications and any log entry. This save is outside the committed
            // transaction, so a failure here leaves the submission in place.
            await _uow.SaveChangesAsync();

            // Only the first signatory gets an e-mail, even when others share its Order and were
            // notified above. A missing user or a blank address skips the e-mail.
            var firstUser = await _uow.Users.GetByIdAsync(first.UserId);
            if (!string.IsNullOrWhiteSpace(firstUser?.Email))
            {
                try
                {
                    await _emailSender.SendAsync(new SendEmailMessageDto(
                        firstUser.Email,
                        "Belge İmza Bekliyor",
                        $"<p>{doc.DocumentNumber} numaralı belge imzanızı bekliyor.</p>"));
                }
                catch (Exception ex)
                {
                    // An e-mail failure is recorded but never fails the submission, and an audit
                    // failure is swallowed too. Only the exception type name is stored, not its
                    // message.
                    try
                    {
                        await _auditService.LogAsync(
                            "ApprovalEmailFailed",
                            "Document",
                            documentId,
                            "Failure",
                            doc.OwnerUserId,
                            null,
                            "Onay isteği e-postası gönderilemedi.",
                            new { ExceptionType = ex.GetType().Name },
                            default,
                            "UserAction",
                            null);
                    }
                    catch
                    {
                        // Audit kaydı e-posta akışını bozmasın.
                    }
                }
            }

            // Guid.Empty stands in for the acting user when the document has no owner.
            await ExecuteWorkflowAutomationAsync(doc, DocumentWorkflowActionType.Submit, doc.OwnerUserId ?? Guid.Empty, performedBy);

            return await _documentService.GetByIdAsync(documentId);
        }

        /// <summary>
        /// Sends incoming correspondence to the users on its top-level routes. It needs at least
        /// one route and a main attachment, commits the PendingApproval status with the submitted
        /// artifact, then logs and notifies once per route and runs the incoming-dispatch
        /// automation.
        /// </summary>
        public async Task<DocumentDto> DispatchIncomingAsync(Guid documentId, Guid performedByUserId, string performedBy)
        {
            var doc = await _uow.Documents.GetByIdAsync(documentId)
                ?? throw new InvalidOperationException("Belge bulunamadı.");

            if (doc.DocumentType != DocumentType.IncomingCorrespondence)
                throw new InvalidOperationException("Bu belge gelen evrak akışında değil.");

            // Unlike outgoing submission, Rejected is not an accepted starting status here.
            if (doc.Status is not (DocumentStatus.Draft or DocumentStatus.Withdrawn))
                throw new InvalidOperationException("Sadece taslak veya geri çekilen gelen evraklar havale edilebilir.");

            // Only routes without a parent are dispatched; child routes are left out of this step.
            var routeList = (await _uow.DocumentRoutes
                .FindAsync(x => x.DocumentId == documentId && x.ParentRouteId == null)).ToList();
            if (!routeList.Any())
                throw new InvalidOperationException("Kaydet ve havale etmeden önce en az bir birim veya kullanıcı seçmelisiniz.");

            // A document whose attachments lack the Main role cannot be dispatched, whatever other
            // attachments it has.
            var mainAttachment = await _uow.DocumentAttachments.FirstOrDefaultAsync(x =>
                x.DocumentId == documentId && x.AttachmentRole == AttachmentRole.Main);
            if (mainAttachment == null)
                throw new InvalidOperationException("Gelen evrak için ana belge yüklenmelidir.");

            await _uow.BeginTransactionAsync();
            try
            {
                doc.Status = DocumentStatus.PendingApproval;
                doc.UpdatedBy = performedBy;
                _uow.Documents.Update(doc);

                await _uow.SaveChangesAsync();
                await _documentArtifactService.CreateSubmittedAsync(documentId, performedBy);
                await _uow.CommitAsync();
            }
            catch
            {
                await _uow.RollbackAsync();
                throw;
            }

            // Each route gets its own Forward log entry and notification. The review link uses the
            // route Id, not a signatory Id, because incoming documents have no signatory chain
            // here.
            foreach (var route in routeList)
            {
                // The user may be missing, and then a null name is passed on to BuildRouteLogNote.
                var targetUser = await _uow.Users.GetByIdAsync(route.TargetUserId);
                await LogWorkflowActionAsync(doc.Id, performedByUserId, DocumentWorkflowActionType.Forward, BuildRouteLogNote(route.RouteType, route.Note, targetUser?.FullName), null, route.TargetUserId, performedBy);
                await CreateNotificationAsync(
                    route.TargetUserId,
                    "Gelen Evrak Havale Edildi",
                    $"{doc.DocumentNumber} numaralı \"{doc.Subject}\" konulu gelen evrak {GetRouteTypeLabel(route.RouteType).ToLowerInvariant()} için size havale edildi.",
                    $"/Workflow/Review/{route.Id}",
                    performedBy);
            }

            // Saves the log entries and notifications outside the transaction, which has already
            // committed.
            await _uow.SaveChangesAsync();
            await ExecuteIncomingAutomationAsync(doc, AutomationTriggerType.IncomingDispatched, DocumentWorkflowActionType.Forward, performedByUserId, performedBy);

            return await _documentService.GetByIdAsync(documentId);
        }

        /// <summary>
        /// Marks a physical document as printed. Calling it again on an already Printed document is
        /// allowed, and each call writes another PhysicalPrinted log entry.
        /// </summary>
        public async Task<PhysicalWorkflowActionResultDto> MarkPhysicalPrintedAsync(Guid documentId, Guid performedByUserId, string performedBy)
        {
            // Loading goes through GetPhysicalDocumentForUpdateAsync with the acting user, so
            // lookup and access checks for physical documents stay in one place.
            var document = await GetPhysicalDocumentForUpdateAsync(documentId, performedByUserId);
            if (document.PhysicalProcessStatus is not (
                PhysicalProcessStatus.ReadyForPrint or
                PhysicalProcessStatus.Printed))
            {
                throw new InvalidOperationException("Belge bu aşamada yazdırıldı olarak işaretlenemez.");
            }

            document.PhysicalProcessStatus = PhysicalProcessStatus.Printed;
            document.UpdatedBy = performedBy;
            _uow.Documents.Update(document);

            await LogWorkflowActionAsync(
                document.Id,
                performedByUserId,
                DocumentWorkflowActionType.PhysicalPrinted,
                document.PreparationMode.GetDisplayName(),
                null,
                null,
                performedBy);

            // No transaction here: the status update and the log entry are saved together by this
            // one call.
            await _uow.SaveChangesAsync();
            return BuildPhysicalResult(document);
        }

        /// <summary>
        /// Moves a physical document to waiting for a wet signature. ReadyForPrint is accepted, so
        /// the printed step may be skipped, and a repeat call on an AwaitingWetSignature document
        /// is allowed.
        /// </summary>
        public async Task<PhysicalWorkflowActionResultDto> MarkAwaitingWetSignatureAsync(Guid documentId, Guid performedByUserId, string performedBy)
        {
            var document = await GetPhysicalDocumentForUpdateAsync(documentId, performedByUserId);
            if (document.PhysicalProcessStatus is not (
                PhysicalProcessStatus.ReadyForPrint or
                PhysicalProcessStatus.Printed or
                PhysicalProcessStatus.AwaitingWetSignature))
            {
                throw new InvalidOperationException("Belge bu aşamada ıslak imza bekliyor durumuna alınamaz.");
            }

            document.PhysicalProcessStatus = PhysicalProcessStatus.AwaitingWetSignature;
            document.UpdatedBy = performedBy;
            _uow.Documents.Update(document);

            await LogWorkflowActionAsync(
                document.Id,
                performedByUserId,
                DocumentWorkflowActionType.WetSignatureRequested,
                document.PreparationMode.GetDisplayName(),
                null,
                null,
                performedBy);

            await _uow.SaveChangesAsync();
            return BuildPhysicalResult(document);
        }

        /// <summary>
        /// Completes the wet signature and archives a physical document. It assigns an external
        /// number if none exists, sets the document to Completed, logs the action and creates the
        /// approved artifact, all in one transaction.
        /// </summary>
        public async Task<PhysicalWorkflowActionResultDto> CompleteWetSignatureAsync(Guid documentId, Guid performedByUserId, string performedBy)
        {
            var document = await GetPhysicalDocumentForUpdateAsync(documentId, performedByUserId);
            // SignedAndArchived is accepted, so completion can be repeated. The external number
            // and document date then stay as they are, while the completion time and user are
            // overwritten.
            if (document.PhysicalProcessStatus is not (
                PhysicalProcessStatus.Printed or
                PhysicalProcessStatus.AwaitingWetSignature or
                PhysicalProcessStatus.SignedAndArchived))
            {
                throw new InvalidOperationException("Belge bu aşamada ıslak imza tamamlandı olarak işaretlenemez.");
            }

            await _uow.BeginTransactionAsync();
            try
            {
                // A number is generated only when the external number is blank, from the
                // institution code of the letterhead and the SDP code.
                if (string.IsNullOrWhiteSpace(document.DocumentNumberExternal))
                {
                    var institutionCode = await ResolveInstitutionCodeAsync(document.LetterheadId);
                    var sdpCode = await ResolveSdpCodeAsync(document.SdpCodeId);
                    document.DocumentNumberExternal = await GenerateOfficialNumberAsync(document.PreparationMode, institutionCode, sdpCode);
                }

                // An existing document date is kept; only a missing one is set to the current UTC
                // time.
                document.DocumentDate ??= DateTime.UtcNow;
                document.PhysicalProcessStatus = PhysicalProcessStatus.SignedAndArchived;
                document.WetSignatureCompletedAt = DateTime.UtcNow;
                document.WetSignatureCompletedBy = performedByUserId;
                document.Status = DocumentStatus.Completed;
                document.UpdatedBy = performedBy;
                _uow.Documents.Update(document);

                await LogWorkflowActionAsync(
                    document.Id,
                    performedByUserId,
                    DocumentWorkflowActionType.WetSignatureCompleted,
                    document.PreparationMode.GetDisplayName(),
                    null,
                    null,
                    performedBy);

                // Saved before CreateApprovedAsync, so the artifact is created against the
                // completed state and both commit or roll back together.
                await _uow.SaveChangesAsync();
                await _documentArtifactService.CreateApprovedAsync(document.Id, performedBy);
                await _uow.CommitAsync();
            }
            catch
            {
                await _uow.RollbackAsync();
                throw;
            }

            return BuildPhysicalResult(document);
        }

        /// <summary>
        /// Withdraws a document at its owner's request once CanWithdrawDocumentAsync allows it. The
        /// owner check comes first, so a non-owner gets UnauthorizedAccessException rather than the
        /// "no longer withdrawable" error.
        /// </summary>
        public async Task WithdrawDocumentAsync(Guid documentId, Guid performedByUserId, string performedBy)
        {
            var document = await _uow.Documents.GetByIdAsync(documentId)
                ?? throw new InvalidOperationException("Belge bulunamadı.");

            if (document.OwnerUserId != performedByUserId)
                throw new UnauthorizedAccessException("Bu belgeyi geri çekme yetkiniz yok.");

            var canWithdraw = await CanWithdrawDocumentAsync(documentId, performedByUserId);
            if (!canWithdraw)
                throw new InvalidOperationException("Belge artık geri çekilemez.");

            // Signatory rows are not changed here. A later SendForApprovalAsync resets them all to
            // Pending.
            document.Status = DocumentStatus.Withdrawn;
            document.UpdatedBy = performedBy;
            _uow.Documents.Update(document);

            await LogWorkflowActionAsync(
                document.Id,
                performedByUserId,
                DocumentWorkflowActionType.Withdraw,
                null,
                null,
                null,
                performedBy);

            // The users to notify are resolved from the document's current state before the save
            // below.
            var notifyUserIds = await ResolveWithdrawNotificationUsersAsync(document);
            foreach (var notifyUserId in notifyUserIds)
            {
                await CreateNotificationAsync(
                    notifyUserId,
                    "Belge Geri Çekildi",
                    $"{document.DocumentNumber} numaralı \"{document.Subject}\" konulu belge sahibi tarafından geri çekildi.",
                    $"/Document/View/{document.Id}",
                    performedBy);
            }

            await _uow.SaveChangesAsync();

            await ExecuteWorkflowAutomationAsync(document, DocumentWorkflowActionType.Withdraw, performedByUserId, performedBy);
        }

        /// <summary>
        /// Hands the caller's pending signing step to another active user. The step is either
        /// reassigned in place or removed when the target already holds a pending step. The method
        /// logs, notifies and runs automation in both cases.
        /// </summary>
        public async Task ForwardAsync(
            Guid signatoryId,
            Guid targetUserId,
            string? note,
            Guid performedByUserId,
            string performedBy)
        {
            // Rejected before any lookup, so an unset target fails without loading anything.
            if (targetUserId == Guid.Empty)
                throw new InvalidOperationException("Havale edilecek kullanıcı seçilmedi.");

            var signatory = await _uow.DocumentSignatories.GetByIdAsync(signatoryId)
                ?? throw new InvalidOperationException("İmza/paraf kaydı bulunamadı.");

            // Only the user assigned to the step may forward it.
            if (signatory.UserId != performedByUserId)
                throw new UnauthorizedAccessException("Bu belgeyi havale etme yetkiniz yok.");

            if (signatory.Status != SignatoryStatus.Pending)
                throw new InvalidOperationException("Sadece bekleyen adımlar havale edilebilir.");

            var document = await _uow.Documents.GetByIdAsync(signatory.DocumentId)
                ?? throw new InvalidOperationException("Belge bulunamadı.");

            if (document.Status != DocumentStatus.PendingApproval)
                throw new InvalidOperationException("Sadece onay sürecindeki belgeler havale edilebilir.");

            var allSignatories = (await _uow.DocumentSignatories
                .FindAsync(s => s.DocumentId == document.Id))
                .OrderBy(s => s.Order)
                .ToList();

            // The caller's turn has come only when every step with a lower Order is Approved;
            // steps sharing the same Order do not block. For example, with Order 1 Approved and
            // two steps at Order 2, either Order 2 step may forward, but if Order 1 were still
            // Pending both would be blocked.
            var hasUnapprovedPredecessor = allSignatories.Any(s =>
                s.Order < signatory.Order &&
                s.Status != SignatoryStatus.Approved);

            if (hasUnapprovedPredecessor)
                throw new InvalidOperationException("Henüz sıranız gelmedi.");

            // Checked after the turn rule, so a caller whose turn has not come gets that error
            // first.
            if (targetUserId == performedByUserId)
                throw new InvalidOperationException("Belge kendinize havale edilemez.");

            var targetUser = await _uow.Users.GetByIdAsync(targetUserId);
            if (targetUser == null || !targetUser.IsActive)
                throw new InvalidOperationException("Havale edilecek kullanıcı bulunamadı veya pasif.");

            // The step being forwarded is excluded, and only Pending steps count, so a target who
            // already signed an earlier step does not trigger removal.
            var existingTargetSignatory = allSignatories.FirstOrDefault(s =>
                s.Id != signatory.Id &&
                s.Status == SignatoryStatus.Pending &&
                s.UserId == targetUserId);

            // If the target user already holds another pending step, this step is deleted rather
            // than reassigned, so the same user never holds two pending steps. The log entry is
            // written first so it can still reference the removed signatory's Id.
            if (existingTargetSignatory != null)
            {
                await LogWorkflowActionAsync(document.Id, performedByUserId, DocumentWorkflowActionType.Forward,
                    string.IsNullOrWhiteSpace(note) ? "Hedef kullanıcı zaten akışta olduğu için mevcut imza/paraf adımı kaldırıldı." : $"Hedef kullanıcı zaten akışta olduğu için mevcut imza/paraf adımı kaldırıldı. {note.Trim()}",
                    signatory.Id,
                    targetUserId,
                    performedBy);

                // Note and UpdatedBy are set on the entity just before it is deleted.
                signatory.Note = note;
                signatory.UpdatedBy = performedBy;
                _uow.DocumentSignatories.Delete(signatory);

                // The remaining steps are renumbered 1..n in their current order. For example,
                // orders 1, 2, 3, 4 with step 2 removed become 1, 2, 3. Steps that shared an Order
                // end up with distinct consecutive values.
                var remainingSignatories = allSignatories.Where(s => s.Id != signatory.Id).OrderBy(s => s.Order).ToList();
                for (var i = 0; i < remainingSignatories.Count; i++)
                {
                    remainingSignatories[i].Order = i + 1;
                    remainingSignatories[i].UpdatedBy = performedBy;
                    _uow.DocumentSignatories.Update(remainingSignatories[i]);
                }

                // Finds the first Pending step whose lower-ordered steps are all Approved, that
                // is, whose turn has now come. If that step belongs to the target, the message
                // reads as a forward; otherwise it tells the user their turn has arrived.
                var nextPending = remainingSignatories
                    .Where(s => s.Status == SignatoryStatus.Pending)
                    .OrderBy(s => s.Order)
                    .FirstOrDefault(s => !remainingSignatories.Any(p => p.Order < s.Order && p.Status != SignatoryStatus.Approved));

                if (nextPending != null)
                {
                    await CreateNotificationAsync(
                        nextPending.UserId,
                        nextPending.UserId == targetUserId ? "Belge Havale Edildi" : "Belge Sıranızda",
                        nextPending.UserId == targetUserId
                            ? $"{document.DocumentNumber} numaralı \"{document.Subject}\" konulu belge işlem için size havale edildi."
                            : $"{document.DocumentNumber} numaralı \"{document.Subject}\" konulu belge için işlem sırası size geldi.",
                        $"/Workflow/Review/{nextPending.Id}",
                        performedBy);
                }

                await _uow.SaveChangesAsync();
                await ExecuteWorkflowAutomationAsync(document, DocumentWorkflowActionType.Forward, performedByUserId, performedBy);
                return;
            }

            // May resolve to nothing, and then every position, department and title field below is
            // set to null.
            var resolvedPosition = await ResolveCurrentUserPositionAsync(targetUserId);

            // Reassigning in place keeps the step's Id, Order and Pending status, so the review
            // link and the turn order stay the same for the new user.
            signatory.UserId = targetUserId;
            signatory.TargetUserPositionId = resolvedPosition?.UserPosition.Id;
            signatory.TargetOrganizationPositionId = resolvedPosition?.OrganizationPosition.Id;
            signatory.TargetPositionSnapshot = resolvedPosition?.Position.Name;
            signatory.TargetTitleSnapshot = resolvedPosition?.Title?.Name;
            signatory.TargetDepartmentSnapshot = resolvedPosition?.Department.Name;
            signatory.Note = note;
            signatory.UpdatedBy = performedBy;
            _uow.DocumentSignatories.Update(signatory);

            await LogWorkflowActionAsync(document.Id, performedByUserId, DocumentWorkflowActionType.Forward,
                note, signatory.Id, targetUserId, performedBy);

            // Only the target is notified in this branch, because the step kept its position in
            // the chain.
            await CreateNotificationAsync(
                targetUserId,
                "Belge Havale Edildi",
                $"{document.DocumentNumber} numaralı \"{document.Subject}\" konulu belge işlem için size havale edildi.",
                $"/Workflow/Review/{signatory.Id}",
                performedBy);

            await _uow.SaveChangesAsync();
            await ExecuteWorkflowAutomationAsync(document, DocumentWorkflowActionType.Forward, performedByUserId, performedBy);
        }
    }
}
