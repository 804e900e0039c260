/*
 * Queues a future workflow dispatch for a draft or retracted document, and later processes the
 * entries that have come due. QueueAsync checks the time, the preparation mode and the status, and
 * allows at most one pending entry per document. ProcessDueAsync takes pending entries whose time
 * has passed, oldest first, and rechecks each document. It hands the document to the workflow
 * service, dispatching incoming documents and sending the others for approval. Each entry is
 * marked completed or failed and saved before the next one.
 */
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Microsoft.Extensions.Logging;

namespace Ebys.Application.Services;

public class DocumentWorkflowScheduleService : IDocumentWorkflowScheduleService
{
    private readonly IUnitOfWork _uow;
    private readonly IWorkflowService _workflowService;
    private readonly ILogger<DocumentWorkflowScheduleService> _logger;

    public DocumentWorkflowScheduleService(
        IUnitOfWork uow,
        IWorkflowService workflowService,
        ILogger<DocumentWorkflowScheduleService> logger)
    {
        _uow = uow;
        _workflowService = workflowService;
        _logger = logger;
    }

    public async Task QueueAsync(Guid documentId, Guid requestedByUserId, DateTime scheduledForUtc, string performedBy)
    {
        var now = DateTime.UtcNow;
        // A time equal to the current UTC time is rejected too; the comparison treats the argument
        // as UTC whatever its Kind.
        if (scheduledForUtc <= now)
            throw new InvalidOperationException("Planlanan tarih gelecekte olmalıdır.");

        var document = await _uow.Documents.GetByIdAsync(documentId)
            ?? throw new InvalidOperationException("Belge bulunamadı.");

        // Documents whose preparation mode reports physical are refused before any status check.
        if (document.PreparationMode.IsPhysical())
            throw new InvalidOperationException("Zorunlu hâl ve olağanüstü durum belgeleri planlı dijital akışa alınamaz.");
        if (document.Status is not DocumentStatus.Draft and not DocumentStatus.Retracted)
            throw new InvalidOperationException("Sadece taslak veya geri çekilen belgeler planlanabilir.");

        // Only a Pending entry blocks queuing, so a document whose earlier entry failed or
        // completed can be queued again.
        var pendingSchedule = await _uow.DocumentDispatchSchedules.FirstOrDefaultAsync(x =>
            x.DocumentId == documentId
            && x.Status == DocumentDispatchScheduleStatus.Pending);

        if (pendingSchedule is not null)
            throw new InvalidOperationException("Bu belge için zaten bekleyen bir planlı gönderim var.");

        // SpecifyKind relabels the value as UTC without converting it, so a local time passed in
        // is stored unshifted.
        await _uow.DocumentDispatchSchedules.AddAsync(new DocumentDispatchSchedule
        {
            DocumentId = documentId,
            RequestedByUserId = requestedByUserId,
            ScheduledForUtc = DateTime.SpecifyKind(scheduledForUtc, DateTimeKind.Utc),
            Status = DocumentDispatchScheduleStatus.Pending,
            CreatedBy = performedBy
        });

        await _uow.SaveChangesAsync();
    }

    public async Task<int> ProcessDueAsync(string performedBy, CancellationToken cancellationToken = default)
    {
        var now = DateTime.UtcNow;
        // Entries due exactly now are included; the list is read once, so entries that become due
        // during the loop wait for the next call.
        var dueSchedules = (await _uow.DocumentDispatchSchedules.FindAsync(x =>
                x.Status == DocumentDispatchScheduleStatus.Pending &&
                x.ScheduledForUtc <= now))
            .OrderBy(x => x.ScheduledForUtc)
            .ToList();

        var completedCount = 0;
        foreach (var schedule in dueSchedules)
        {
            // Cancellation is checked before each entry; entries already processed have been saved
            // and stay saved.
            cancellationToken.ThrowIfCancellationRequested();

            // Every processed entry leaves Pending below, so this count is incremented once per
            // run of the entry and the entry is not picked up again here.
            schedule.AttemptCount += 1;
            schedule.UpdatedBy = performedBy;

            try
            {
                // The document is reloaded and its status rechecked because it may have changed
                // since queuing; a missing or ineligible document fails the entry without
                // throwing.
                var document = await _uow.Documents.GetByIdAsync(schedule.DocumentId);
                if (document is null)
                {
                    MarkFailed(schedule, "Belge bulunamadı.");
                }
                else if (document.Status is not DocumentStatus.Draft and not DocumentStatus.Retracted)
                {
                    MarkFailed(schedule, "Belge planlı gönderim için uygun durumda değil.");
                }
                else
                {
                    // Incoming documents go through DispatchIncomingAsync with the requesting
                    // user; all other types go to SendForApprovalAsync.
                    if (document.DocumentType == DocumentType.Incoming)
                    {
                        await _workflowService.DispatchIncomingAsync(schedule.DocumentId, schedule.RequestedByUserId, performedBy);
                    }
                    else
                    {
                        await _workflowService.SendForApprovalAsync(schedule.DocumentId, performedBy);
                    }

                    MarkCompleted(schedule);
                    completedCount++;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or workflow call is logged and stored as the
                // entry's error, so one failing document does not stop the rest.
                _logger.LogError(ex, "Planlı akış gönderimi başarısız. ScheduleId: {ScheduleId}, DocumentId: {DocumentId}",
                    schedule.Id, schedule.DocumentId);
                MarkFailed(schedule, ex.Message);
            }

            // Saving inside the loop persists each entry's outcome before moving on.
            _uow.DocumentDispatchSchedules.Update(schedule);
            await _uow.SaveChangesAsync(cancellationToken);
        }

        // Only successful dispatches are counted; failed entries are not included.
        return completedCount;
    }

    /// <summary>
    /// Clears any error text so a completed entry carries only its processing time.
    /// </summary>
    private static void MarkCompleted(DocumentDispatchSchedule schedule)
    {
        schedule.Status = DocumentDispatchScheduleStatus.Completed;
        schedule.ProcessedAtUtc = DateTime.UtcNow;
        schedule.ErrorMessage = null;
    }

    /// <summary>
    /// Failed entries keep the message and time but stay Failed; nothing in this service resets
    /// them to Pending.
    /// </summary>
    private static void MarkFailed(DocumentDispatchSchedule schedule, string message)
    {
        schedule.Status = DocumentDispatchScheduleStatus.Failed;
        schedule.ProcessedAtUtc = DateTime.UtcNow;
        schedule.ErrorMessage = message;
    }
}
