/*
 * Records one signatory's approve or reject decision on a document that moves through ordered
 * signing steps. It first checks that the caller owns the step, the step is still pending, the
 * document is digital and awaiting approval, the active position fits and no earlier step is
 * pending. It then stamps the signatory with the actor's details and logs the action. A rejection
 * marks the document rejected inside a transaction. An approval either waits for other signers at
 * the same order, notifies the signers at the next order, or, when no later step exists, assigns
 * an official number and date and marks the document approved. Workflow automation then runs, and
 * the document is read again and returned.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services
{
    public partial class WorkflowService : IWorkflowService
    {
        /// <summary>
        /// performedByUserId must equal the signatory's UserId. performedBy is the name written to
        /// UpdatedBy and passed to logging, artifacts and notifications.
        /// </summary>
        public async Task<DocumentDto> ProcessActionAsync(WorkflowActionDto dto, Guid performedByUserId, string performedBy)
        {
            var signatory = await _uow.DocumentSignatories.GetByIdAsync(dto.SignatoryId) ?? throw new InvalidOperationException("İmzacı kaydı bulunamadı.");
            if (signatory.UserId != performedByUserId)
                throw new UnauthorizedAccessException("Bu belgede imza yetkisine sahip değilsiniz.");

            // Only a Pending step can be acted on, so submitting the same step a second time
            // throws instead of overwriting the earlier decision.
            if (signatory.Status != SignatoryStatus.Pending)
                throw new InvalidOperationException("Bu imza adımı zaten işleme alınmış.");

            var doc = await _uow.Documents.GetByIdAsync(signatory.DocumentId) ?? throw new InvalidOperationException("Belge bulunamadı.");
            if (doc.PreparationMode.IsPhysical())
                throw new InvalidOperationException("Bu belge fiziksel imza sürecinde olduğu için dijital onaylanamaz.");

            if (doc.Status != DocumentStatus.PendingApproval)
                throw new InvalidOperationException("Belge onay sürecinde değil.");

            // The actor supplies the active position checked below and the real user and display
            // details stored on the signatory.
            var actor = await _userActorService.GetCurrentAsync();

            // A step with no target position accepts any active position; otherwise the two must
            // match exactly.
            if (signatory.TargetUserPositionId.HasValue &&
                signatory.TargetUserPositionId != actor.ActiveUserPositionId)
            {
                throw new UnauthorizedAccessException("Bu onay adımı aktif pozisyonunuza ait değil.");
            }

            var actedByDisplay = FormatActorDisplay(actor.ActorFullName, actor.ActorTitleDisplay);

            // Sıra kontrolü
            var allSignatories = (await _uow.DocumentSignatories.FindAsync(s => s.DocumentId == doc.Id)).OrderBy(s => s.Order).ToList();
            // Any pending step at a lower order blocks this one, while signers who share an order
            // may act in any sequence. With orders 1, 2, 2, either order-2 signer may act once
            // order 1 is no longer pending.
            if (allSignatories.Where(s => s.Order < signatory.Order && s.Status == SignatoryStatus.Pending).Any())
                throw new InvalidOperationException("Henüz sıranız gelmedi.");

            // Güncelle
            signatory.Status = dto.IsApproved ? SignatoryStatus.Approved : SignatoryStatus.Rejected;
            signatory.ActionDate = DateTime.UtcNow;
            signatory.Note = dto.Note;
            signatory.RejectionReason = dto.RejectionReason;
            signatory.ActedByUserId = actor.RealUserId;
            signatory.ActedByUserPositionId = actor.ActiveUserPositionId;
            signatory.ActedByFullName = actor.ActorFullName;
            signatory.ActedByTitle = actor.ActorTitleDisplay;
            signatory.ActedByDepartment = actor.ActorDepartmentName;
            signatory.UpdatedBy = performedBy;
            // Update only marks the signatory; it is written when the chosen branch below calls
            // SaveChangesAsync.
            _uow.DocumentSignatories.Update(signatory);

            // Log
            await LogWorkflowActionAsync(
                doc.Id,
                performedByUserId,
                dto.IsApproved ? DocumentWorkflowActionType.ApproveStep : DocumentWorkflowActionType.Reject,
                dto.IsApproved ? dto.Note : dto.RejectionReason,
                signatory.Id,
                null,
                performedBy);

            // REDDEDİLDİ
            if (!dto.IsApproved)
            {
                // The rejected status, the artifact, the link-service update and the owner notice
                // are committed together or rolled back together.
                await _uow.BeginTransactionAsync();
                try
                {
                    doc.Status = DocumentStatus.Rejected;
                    doc.UpdatedBy = performedBy;
                    _uow.Documents.Update(doc);
                    await _uow.SaveChangesAsync();

                    await _documentArtifactService.CreateStatusAsync(doc.Id, DocumentArtifactKind.Rejected, performedBy);

                    // The link service is optional; when it is null, this step is skipped.
                    if (_userPositionWorkflowLinkService != null)
                        await _userPositionWorkflowLinkService.HandleDocumentStateAsync(
                            documentId: doc.Id,
                            approved: false,
                            returned: false,
                            performedBy: performedBy,
                            cancellationToken: default);

                    // A document with no owner gets no rejection notice.
                    if (doc.OwnerUserId.HasValue)
                    {
                        await CreateNotificationAsync(doc.OwnerUserId.Value,
                            "Belge Reddedildi",
                            $"{doc.DocumentNumber} numaralı belgeniz {actedByDisplay} tarafından reddedildi. Sebep: {dto.RejectionReason}",
                            $"/Document/Edit/{doc.Id}", performedBy);

                        await _uow.SaveChangesAsync();
                    }
                    await _uow.CommitAsync();
                }
                catch (Exception ex)
                {
                    // The rollback undoes the transaction's writes, and the rethrow passes the
                    // original exception to the caller.
                    await _uow.RollbackAsync();
                    throw;
                }
            }
            else
            {
                // Bir sonraki imzacıyı bul
                var sameOrderPending = allSignatories.Any(s => s.Id != signatory.Id && s.Order == signatory.Order && s.Status == SignatoryStatus.Pending);
                // The list is sorted by Order, so this is the first signatory at the lowest later
                // order. With orders 1, 2, 2, 3 and the current step at 1, this finds order 2.
                var nextSignatory = allSignatories.FirstOrDefault(s => s.Order > signatory.Order);

                // Other signers at this order are still pending, so the decision is only saved.
                // Nobody is notified and the document stays PendingApproval.
                if (sameOrderPending)
                {
                    await _uow.SaveChangesAsync();
                }
                else if (nextSignatory != null)
                {
                    // nextStepType is taken from the first signatory found at the next order, even
                    // when several signers share that order.
                    if (_userPositionWorkflowLinkService != null)
                        await _userPositionWorkflowLinkService.HandleDocumentProgressAsync(
                            documentId: doc.Id,
                            nextStepType: nextSignatory.SignatoryType,
                            performedBy: performedBy,
                            cancellationToken: default);

                    // Only the signers at the next order are notified; later signers hear nothing
                    // until their own turn comes.
                    foreach (var next in allSignatories.Where(s => s.Order == nextSignatory.Order))
                        await CreateNotificationAsync(next.UserId, "Belge İmza Bekliyor",
                            $"{doc.DocumentNumber} numaralı \"{doc.Subject}\" konulu belge imzanızı bekliyor.",
                            $"/Workflow/Review/{next.Id}", performedBy);
                    await _uow.SaveChangesAsync();
                }
                else
                {
                    // TÜM İMZALAR BİTTİ -> RESMİ SAYI ALINMASI
                    await _uow.BeginTransactionAsync();
                    try
                    {
                        // An external number that is already set is kept, so the official number
                        // is generated only once.
                        if (string.IsNullOrWhiteSpace(doc.DocumentNumberExternal))
                        {
                            var kkCode = await ResolveInstitutionCodeAsync(doc.LetterheadId);
                            var orgCode = await ResolveSdpCodeAsync(doc.SdpCodeId);

                            doc.DocumentNumberExternal = await GenerateOfficialNumberAsync(
                                doc.PreparationMode,
                                kkCode,
                                orgCode);
                        }

                        // An existing document date is kept; the approval time is used only when
                        // none is set.
                        if (doc.DocumentDate == null) 
                        {
                            doc.DocumentDate = DateTime.UtcNow;
                        }

                        doc.Status = DocumentStatus.Approved;
                        doc.UpdatedBy = performedBy;
                        _uow.Documents.Update(doc);
                        await _uow.SaveChangesAsync();

                        // The approved artifact and the proxy approval run after the status is
                        // saved but before the commit, so a failure in either rolls the approval
                        // back.
                        await _documentArtifactService.CreateApprovedAsync(doc.Id, performedBy);
                        await TryApproveProxyForDocumentAsync(doc.Id, performedBy);

                        if (_userPositionWorkflowLinkService != null)
                            await _userPositionWorkflowLinkService.HandleDocumentStateAsync(
                                documentId: doc.Id,
                                approved: true,
                                returned: false,
                                performedBy: performedBy,
                                cancellationToken: default);

                        await _uow.CommitAsync();
                    }
                    catch (Exception ex)
                    {
                        await _uow.RollbackAsync();
                        throw;
                    }

                    // The owner is notified after the commit, so a failure here leaves the
                    // document approved but still raises the exception.
                    if (doc.OwnerUserId.HasValue)
                    {
                        await CreateNotificationAsync(doc.OwnerUserId.Value, "Belge Onaylandı",
                            $"{doc.DocumentNumber} numaralı \"{doc.Subject}\" konulu belgeniz tüm imzacılar tarafından onaylandı.",
                            $"/Document/View/{doc.Id}", performedBy);
                        await _uow.SaveChangesAsync();
                    }
                }
            }

            // Automation runs for every outcome, including a same-order wait. It receives
            // ApproveStep or Reject according to the decision.
            await ExecuteWorkflowAutomationAsync(
                doc,
                dto.IsApproved ? DocumentWorkflowActionType.ApproveStep : DocumentWorkflowActionType.Reject,
                performedByUserId,
                performedBy);

            // The result comes from a fresh read through the document service rather than from the
            // local entity.
            return await _documentService.GetByIdAsync(doc.Id); // Dön
        }
    }
}
