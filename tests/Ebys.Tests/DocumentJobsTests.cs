/*
 * Integration tests for document operations that run outside a user's own request: deadline
 * reminders, scheduled dispatch, batch generation and outgoing delivery, plus the draft validator.
 * Each test runs against its own TestHost, whose DI scopes act as separate requests by a given
 * user or by no user. A test usually creates people with PeopleAsync and drafts with DraftAsync.
 * It then moves the drafts along through IWorkflowService in the owner's or the signer's scope.
 * Finally it calls the job service in a scope of its own, passing an explicit clock value or
 * backdating rows so that the due time is under the test's control. Results are checked through
 * service return values and by reading IUnitOfWork repositories directly.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Ebys.Stubs;
using FluentValidation;

namespace Ebys.Tests;

/// <summary>Jobs that act on documents on their own: deadline reminders, scheduled dispatch, batch generation, outgoing delivery; the draft validator.</summary>
public class DocumentJobsTests : IDisposable
{
    /// <summary>
    /// Created per test instance, and xUnit makes one instance per test, so no rows or mail
    /// settings carry over between tests; Dispose releases the host.
    /// </summary>
    private readonly TestHost _host = new();

    public void Dispose() => _host.Dispose();

    [Fact]
    public async Task Document_due_today_reminds_its_current_signatory_once_at_eight_turkish_time()
    {
        var mailFolder = Path.Combine(_host.Folder, "mail");
        // The sink listens on a local port and writes each received message as an .eml file in
        // mailFolder with an X-Sink-To header, which the assertions at the end read back; await
        // using closes it when the test ends.
        await using var sink = new SmtpSink(mailFolder);
        // Mail sending is switched on in a separate scope before anything is submitted, so the
        // approval request sent by SendForApprovalAsync also reaches the sink and counts as one of
        // the two mails.
        using (var admin = _host.Scope())
            await admin.Get<ISystemSettingService>().SaveEmailSenderSettingsAsync(new EmailSenderSettingsDto
            {
                IsEnabled = true, SmtpHost = "127.0.0.1", SmtpPort = sink.Port, EnableSsl = false, FromAddress = "ebys@kurum.gov.tr"
            }, null, "admin");
        var (owner, signer) = await PeopleAsync();
        // Midnight of the UTC date ten days ahead; the reminder kind asserted later is OnDeadline,
        // so the reminder is expected on the deadline day itself.
        var deadline = DateTime.UtcNow.Date.AddDays(10);
        var draft = await DraftAsync(owner.UserId, signer.UserId, DocumentType.Internal, deadline);
        using (var scope = _host.Scope(owner.UserId))
            await scope.Get<IWorkflowService>().SendForApprovalAsync(draft.Id, "ayse");
        var turkey = TimeZoneInfo.FindSystemTimeZoneById("Europe/Istanbul");
        // The deadline date at 08:15 Istanbul wall-clock time, converted to UTC through the time
        // zone, so the check holds whatever zone the test machine uses; the kind is reset to
        // Unspecified because ConvertTimeToUtc throws for a Utc-kind value when the source zone is
        // not UTC, and deadline has Utc kind from DateTime.UtcNow.Date.
        var reminderTimeUtc = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(deadline.AddHours(8).AddMinutes(15), DateTimeKind.Unspecified), turkey);

        using var job = _host.Scope();
        var notifier = job.Get<IDocumentDeadlineNotificationService>();
        // A run at 10:15 local, before any reminder exists, sends nothing; the run at 08:15 sends
        // one; the run ten minutes later finds it already sent and sends none, which is what once
        // in the test name means.
        Assert.Equal(0, await notifier.ProcessAsync(reminderTimeUtc.AddHours(2)));
        Assert.Equal(1, await notifier.ProcessAsync(reminderTimeUtc));
        Assert.Equal(0, await notifier.ProcessAsync(reminderTimeUtc.AddMinutes(10)));

        // Exactly one DocumentDeadlineNotification row records the reminder, and it names the
        // signer rather than the owner, because after submission the signer holds the current
        // step.
        var sent = Assert.Single(await job.Get<IUnitOfWork>().DocumentDeadlineNotifications.GetAllAsync());
        Assert.Equal((draft.Id, signer.UserId, DeadlineReminderKind.OnDeadline), (sent.DocumentId, sent.UserId, sent.ReminderKind));
        // Two mails reached the signer: the approval request and the one reminder.
        var mails = Directory.GetFiles(mailFolder, "*.eml");
        Assert.Equal(2, mails.Length);
        // Every .eml carries the signer's address in the sink header, so neither mail went to the
        // owner.
        Assert.All(mails, x => Assert.Contains($"X-Sink-To: {signer.Email}", File.ReadAllText(x)));
    }

    [Fact]
    public async Task Schedule_takes_one_future_dispatch_a_draft_and_a_due_draft_without_signatory_fails()
    {
        var (owner, signer) = await PeopleAsync();
        var ready = await DraftAsync(owner.UserId, signer.UserId);
        // Saved with a null signerId, so Dto gives it an empty signatory list; queueing still
        // succeeds, and the missing signatory only shows up when the job runs.
        var unsigned = await DraftAsync(owner.UserId, null);
        using (var scope = _host.Scope(owner.UserId))
        {
            var schedules = scope.Get<IDocumentWorkflowScheduleService>();
            // A dispatch time one minute in the past is refused when queueing.
            await Assert.ThrowsAsync<InvalidOperationException>(() => schedules.QueueAsync(ready.Id, owner.UserId, DateTime.UtcNow.AddMinutes(-1), "ayse"));
            await schedules.QueueAsync(ready.Id, owner.UserId, DateTime.UtcNow.AddHours(1), "ayse");
            await schedules.QueueAsync(unsigned.Id, owner.UserId, DateTime.UtcNow.AddHours(1), "ayse");
            // A second schedule for a document that already has a pending one is refused, even
            // with a different time.
            await Assert.ThrowsAsync<InvalidOperationException>(() => schedules.QueueAsync(ready.Id, owner.UserId, DateTime.UtcNow.AddHours(2), "ayse"));
            // The hour passes for the unsigned draft only.
            var uow = scope.Get<IUnitOfWork>();
            (await uow.DocumentDispatchSchedules.FirstOrDefaultAsync(x => x.DocumentId == unsigned.Id))!.ScheduledForUtc = DateTime.UtcNow.AddMinutes(-1);
            // Backdating ScheduledForUtc through the repository and saving makes the unsigned row
            // due without waiting; the ready row stays an hour ahead.
            await uow.SaveChangesAsync();
        }

        using var job = _host.Scope();
        // The return value counts successful dispatches: the only due row fails, so the count is
        // 0, and the failure does not escape ProcessDueAsync as an exception.
        Assert.Equal(0, await job.Get<IDocumentWorkflowScheduleService>().ProcessDueAsync("zamanlayıcı"));

        // Rows are keyed by DocumentId and come from the job scope, so the later edit to the ready
        // row is saved by that scope's SaveChangesAsync, and the Completed check reads the same
        // object after processing.
        var rows = (await job.Get<IUnitOfWork>().DocumentDispatchSchedules.GetAllAsync()).ToDictionary(x => x.DocumentId);
        Assert.Equal(DocumentDispatchScheduleStatus.Pending, rows[ready.Id].Status);
        // The failed attempt stays on the row as Failed with AttemptCount 1 and an error message,
        // while the document itself remains a draft.
        Assert.Equal((DocumentDispatchScheduleStatus.Failed, 1), (rows[unsigned.Id].Status, rows[unsigned.Id].AttemptCount));
        Assert.Contains("imzacı", rows[unsigned.Id].ErrorMessage);
        Assert.Equal(DocumentStatus.Draft, (await job.Get<IDocumentService>().GetByIdAsync(unsigned.Id)).Status);

        // The hour passes for the ready draft: the scheduler, with no one signed in, sends it for approval.
        rows[ready.Id].ScheduledForUtc = DateTime.UtcNow.AddMinutes(-1);
        await job.Get<IUnitOfWork>().SaveChangesAsync();
        // With no user in the scope, the job acts under the name passed to ProcessDueAsync; that
        // name then shows as PerformedBy in the history, and the signer is notified as on a manual
        // submission.
        Assert.Equal(1, await job.Get<IDocumentWorkflowScheduleService>().ProcessDueAsync("zamanlayıcı"));
        Assert.Equal(DocumentDispatchScheduleStatus.Completed, rows[ready.Id].Status);
        Assert.Contains(await job.Get<IUnitOfWork>().Notifications.GetAllAsync(), x => x.UserId == signer.UserId);
        using var reader = _host.Scope(owner.UserId);
        var history = await reader.Get<IWorkflowService>().GetDocumentHistoryAsync(ready.Id, owner.UserId);
        Assert.Contains(history!.TimelineItems, x => x.PerformedBy == "zamanlayıcı");
    }

    [Fact]
    public async Task Batch_generation_fills_each_row_into_its_own_document_and_sends_it_for_approval()
    {
        var (owner, signer) = await PeopleAsync();
        using var scope = _host.Scope(owner.UserId);
        // Each variable lists values by row, and a value containing a newline is split into rows.
        // So ad yields Ali and Veli, which pair by position with the two gun values into two
        // documents: row 1 is Ali with Pazartesi, row 2 is Veli with Salı. Mode SendForApproval
        // submits each one.
        var request = new BulkDocumentGenerateRequestDto
        {
            DocumentType = DocumentType.Internal, ConfidentialityLevel = ConfidentialityLevel.Normal, HeaderType = "Standart",
            Subject = "Toplantı daveti", Content = "<p>Sayın {ad}, toplantı {gun} günüdür.</p>", RecipientText = "İlgili personel",
            Signatories = [new(signer.UserId, SignatoryType.Signature, 1)], Mode = BulkDocumentGenerationMode.SendForApproval,
            Variables = [new("ad", ["Ali\nVeli"]), new("gun", ["Pazartesi", "Salı"])]
        };

        var result = await scope.Get<IDocumentBatchGenerationService>().GenerateAsync(request, owner.UserId, "ayse");
        // The same request with ad cut to one value against two for gun; it is used at the end to
        // show that value lists of unequal length are refused with InvalidOperationException.
        var uneven = request with { Variables = [new("ad", ["Ali"]), new("gun", ["Pazartesi", "Salı"])] };

        // Total, Created, Sent and Failed: two rows, both created and, because of the mode, both
        // submitted.
        Assert.Equal((2, 2, 2, 0), (result.Total, result.Created, result.Sent, result.Failed));
        var second = await scope.Get<IDocumentService>().GetByIdAsync(result.Items[1].DocumentId!.Value);
        // The {ad} and {gun} placeholders in Content are replaced with the second row's values.
        Assert.Contains("Sayın Veli, toplantı Salı günüdür.", second.Content);
        Assert.Equal(DocumentStatus.PendingApproval, second.Status);
        await Assert.ThrowsAsync<InvalidOperationException>(() => scope.Get<IDocumentBatchGenerationService>().GenerateAsync(uneven, owner.UserId, "ayse"));
    }

    [Fact]
    public async Task Signed_outgoing_document_is_prepared_for_e_mail_delivery_and_a_draft_is_not()
    {
        var (owner, signer) = await PeopleAsync();
        // Both documents are External; only letter is submitted and approved below, while draft
        // stays a draft, and that difference is what the eligibility list and the first
        // PrepareAsync check rely on.
        var letter = await DraftAsync(owner.UserId, signer.UserId, DocumentType.External);
        var draft = await DraftAsync(owner.UserId, signer.UserId, DocumentType.External);
        using (var scope = _host.Scope(owner.UserId))
            await scope.Get<IWorkflowService>().SendForApprovalAsync(letter.Id, "ayse");
        using (var scope = _host.Scope(signer.UserId))
        {
            var step = Assert.Single(await scope.Get<IWorkflowService>().GetInboxAsync(signer.UserId));
            // The single inbox item's WorkItemId is approved by the signer, which finishes the
            // one-step flow.
            await scope.Get<IWorkflowService>().ProcessActionAsync(new WorkflowActionDto(step.WorkItemId, true, null, null), signer.UserId, "burak");
        }

        using var clerk = _host.Scope(owner.UserId);
        var deliveries = clerk.Get<IOutgoingDeliveryService>();
        // Builds an e-mail delivery DTO for a document and a target address; the remaining
        // arguments are the same in every call.
        SaveOutgoingDeliveryDto Mail(Guid documentId, string address) =>
            new(null, documentId, OutgoingDeliveryChannel.Email, "Valilik", address, "Bilgi talebi", "<p>Ektedir.</p>", true, false);

        // Only the approved letter is offered as eligible for delivery.
        Assert.Equal(letter.Id, Assert.Single(await deliveries.GetEligibleDocumentsAsync()).DocumentId);
        await Assert.ThrowsAsync<InvalidOperationException>(() => deliveries.PrepareAsync(Mail(draft.Id, "yazi@valilik.gov.tr"), owner.UserId, "ayse"));
        // A target that is not an e-mail address is refused for the Email channel.
        await Assert.ThrowsAsync<InvalidOperationException>(() => deliveries.PrepareAsync(Mail(letter.Id, "valilik"), owner.UserId, "ayse"));
        // Surrounding spaces are accepted and trimmed: the listed delivery stores the address
        // without them.
        var prepared = await deliveries.PrepareAsync(Mail(letter.Id, " yazi@valilik.gov.tr "), owner.UserId, "ayse");

        Assert.Equal(OutgoingDeliveryStatus.Prepared, prepared.Status);
        var listed = Assert.Single((await deliveries.GetDetailAsync(letter.Id))!.Deliveries);
        Assert.Equal((prepared.Id, "yazi@valilik.gov.tr"), (listed.Id, listed.TargetAddress));
    }

    [Fact]
    public async Task Draft_validator_refuses_an_empty_subject_and_an_approval_without_signatory()
    {
        using var scope = _host.Scope();
        var validator = scope.Get<IValidator<CreateDocumentDto>>();
        // A fully valid internal draft DTO with a random signer; each failing case below changes
        // one thing through a with-expression, so each is expected to report exactly one error.
        var valid = Dto(DocumentType.Internal, Guid.NewGuid()) with { LetterheadId = Guid.NewGuid(), RecipientText = "Personel Daire Başkanlığı" };

        // A subject of only whitespace counts as empty.
        var emptySubject = await validator.ValidateAsync(valid with { Subject = " " });
        // An Approval document whose only signatory is a Paraphing step gets a single error; a
        // paraphing step alone does not meet the signatory rule for this type.
        var approval = await validator.ValidateAsync(valid with { DocumentType = DocumentType.Approval, Signatories = [new(Guid.NewGuid(), SignatoryType.Paraphing, 1)] });

        Assert.True((await validator.ValidateAsync(valid)).IsValid);
        Assert.Equal((nameof(CreateDocumentDto.Subject), "Konu zorunludur."), (Assert.Single(emptySubject.Errors).PropertyName, emptySubject.Errors[0].ErrorMessage));
        Assert.Equal("Olur Evrakı için en az bir imzacı eklenmelidir.", Assert.Single(approval.Errors).ErrorMessage);
    }

    /// <summary>
    /// Two people, the second placed in the first one's department; tests use the first as owner
    /// and the second as signer.
    /// </summary>
    private async Task<(TestData.Person, TestData.Person)> PeopleAsync()
    {
        var a = await TestData.AddPersonAsync(_host, "Ayşe", "Yılmaz");
        return (a, await TestData.AddPersonAsync(_host, "Burak", "Demir", a.DepartmentId));
    }

    /// <summary>
    /// Draft DTO with fixed texts; a null signerId gives an empty signatory list, otherwise one
    /// Signature step at order 1.
    /// </summary>
    private static CreateDocumentDto Dto(DocumentType type, Guid? signerId) =>
        new(type, ConfidentialityLevel.Normal, "Standart", "Başlık", "Bilgi talebi", null!, "<p>Metin</p>",
            signerId is null ? [] : [new(signerId.Value, SignatoryType.Signature, 1)]);

    /// <summary>
    /// Saves a draft in the owner's own scope, optionally with a deadline, just as a signed-in
    /// owner would.
    /// </summary>
    private async Task<DocumentDto> DraftAsync(Guid ownerId, Guid? signerId, DocumentType type = DocumentType.Internal, DateTime? deadline = null)
    {
        using var scope = _host.Scope(ownerId);
        return await scope.Get<IDocumentService>().SaveDraftAsync(Dto(type, signerId) with { DeadlineAtUtc = deadline }, ownerId, "ayse");
    }
}
