/*
 * Tests for automation rules. Rules are saved through IAutomationRuleService and then run either
 * by a real document event (sending a draft for approval) or directly through
 * IAutomationExecutionService.ExecuteTriggerAsync with a hand-built context. Results are checked
 * through in-app notifications, the execution result's applied names and errors, the
 * AutomationExecutionLogs rows and, for email, the .eml files an SmtpSink writes. The Rule helper
 * gives every rule one "subject starts with kira" condition and one action, and the tests swap
 * parts in with `with`. Scope rules are covered too: without institution rights a rule stays
 * personal, and other users can neither read nor change it.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Ebys.Stubs;

namespace Ebys.Tests;

/// <summary>Automation rules saved through the rule service and run by the document events they listen to.</summary>
public class AutomationTests
{
    [Fact]
    public async Task A_rule_on_sending_for_approval_notifies_its_target_user_in_the_app()
    {
        using var host = new TestHost();
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var burak = await TestData.AddPersonAsync(host, "Burak", "Demir", ayse.DepartmentId);
        var cem = await TestData.AddPersonAsync(host, "Cem", "Kaya", ayse.DepartmentId);
        using var scope = host.Scope(ayse.UserId);
        // The rule has two conditions: the workflow action, compared by its enum name, and a
        // subject containing "ihale". Both hold for the draft below. The action text carries
        // surrounding spaces so that the trimming can be seen in the notification.
        var rule = await scope.Get<IAutomationRuleService>().CreateAsync(
            Rule(AutomationScope.Institution, "İhale takibi", AutomationTriggerType.AfterDocumentWorkflowAction, AutomationActionType.SendNotification, cem.UserId, " İhale yazısı onaya gönderildi. ")
                with { Conditions = [Condition(AutomationConditionField.WorkflowActionType, AutomationOperator.Equals, nameof(DocumentWorkflowActionType.SentForApproval), 0), Condition(AutomationConditionField.Subject, AutomationOperator.Contains, "ihale", 1)] },
            ayse.UserId, "Ayşe Yılmaz", canEditInstitution: true);
        // With canEditInstitution true, the rule keeps institution scope and has no owner. The
        // action's target name is resolved from the target user's first and last name.
        Assert.Equal((AutomationScope.Institution, null, "Cem Kaya"), (rule.Scope, rule.OwnerUserId, Assert.Single(rule.Actions).TargetUserName));

        // The draft's only signatory is a different user from the rule's target. This shows that
        // the notification follows the rule, not the approval chain.
        var draft = await scope.Get<IDocumentService>().SaveDraftAsync(new CreateDocumentDto(DocumentType.Internal, ConfidentialityLevel.Normal, "Standart",
            "Şartname", "2025 ihale şartnamesi", null!, "<p>Metin</p>", [new CreateDocumentSignatoryDto(burak.UserId, SignatoryType.Signer, 1)]), ayse.UserId, "Ayşe Yılmaz");
        // Sending for approval raises the AfterDocumentWorkflowAction trigger that fires the rule.
        await scope.Get<IWorkflowService>().SendForApprovalAsync(draft.Id, "Ayşe Yılmaz");

        var notification = Assert.Single(await scope.Get<IWorkflowService>().GetNotificationsAsync(cem.UserId));
        // The title is fixed, the message is the action text trimmed, and the link points to the
        // draft's view page.
        Assert.Equal(("İş Akışı Otomasyonu", "İhale yazısı onaya gönderildi.", $"/Document/View/{draft.Id}"), (notification.Title, notification.Message, notification.Link));
        var log = Assert.Single(await scope.Get<IUnitOfWork>().AutomationExecutionLogs.GetAllAsync());
        // A single log row ties the rule, the target user and the document together and records
        // success.
        Assert.Equal((rule.Id, cem.UserId, draft.Id, true), (log.AutomationRuleId, log.TargetUserId, log.DocumentId, log.IsSuccess));
    }

    [Fact]
    public async Task A_personal_rule_runs_only_for_its_owner_and_a_failed_email_is_recorded_once()
    {
        using var host = new TestHost();
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var burak = await TestData.AddPersonAsync(host, "Burak", "Demir", ayse.DepartmentId);
        // The subject starts with "Kira" while the condition value is "kira", yet the rule still
        // runs for its owner. So this StartsWith match ignores case.
        var context = new AutomationEvaluationContextDto { Subject = "Kira sözleşmesi", DocumentType = DocumentType.Incoming };
        using var scope = host.Scope(burak.UserId);
        var execution = scope.Get<IAutomationExecutionService>();

        // Without institution rights the rule is kept as Burak's own.
        var rule = await scope.Get<IAutomationRuleService>().CreateAsync(
            Rule(AutomationScope.Institution, "Gelen evrak e-postası", AutomationTriggerType.IncomingRegistered, AutomationActionType.SendEmail, burak.UserId, null),
            burak.UserId, "Burak Demir", canEditInstitution: false);
        Assert.Equal((AutomationScope.Personal, burak.UserId), (rule.Scope, rule.OwnerUserId));

        // Running the same trigger as another user applies nothing, because personal rules only
        // run for their owner.
        Assert.Empty((await execution.ExecuteTriggerAsync(AutomationTriggerType.IncomingRegistered, context, ayse.UserId, "Ayşe Yılmaz")).AppliedRuleNames);
        // The email action fails here. The first run reports one error prefixed with the rule
        // name, while the second run reports none, and only one log row exists. So the failure is
        // reported and logged once, not again on the repeat.
        var failed = await execution.ExecuteTriggerAsync(AutomationTriggerType.IncomingRegistered, context, burak.UserId, "Burak Demir");
        var again = await execution.ExecuteTriggerAsync(AutomationTriggerType.IncomingRegistered, context, burak.UserId, "Burak Demir");

        Assert.StartsWith("Gelen evrak e-postası: ", Assert.Single(failed.Errors));
        Assert.Empty(failed.AppliedRuleNames);
        Assert.Empty(again.Errors);
        var log = Assert.Single(await scope.Get<IUnitOfWork>().AutomationExecutionLogs.GetAllAsync());
        Assert.False(log.IsSuccess);
        Assert.False(string.IsNullOrWhiteSpace(log.ErrorMessage));
    }

    [Fact]
    public async Task An_automation_email_names_the_document_by_its_number()
    {
        // A temporary folder for the mail sink's .eml files, deleted at the end of the test.
        var mailFolder = Directory.CreateTempSubdirectory("ebys-mail-").FullName;
        // Port 0 lets the operating system pick a free port, and the sender settings below read
        // the real one from sink.Port.
        await using var sink = new SmtpSink(mailFolder, port: 0);
        using var host = new TestHost();
        var burak = await TestData.AddPersonAsync(host, "Burak", "Demir");
        using var scope = host.Scope(burak.UserId);
        var settings = scope.Get<ISystemSettingService>();
        // Enables the sender against the local sink without SSL, so the automation email is
        // actually delivered as a file.
        await settings.SaveEmailSenderSettingsAsync(new EmailSenderSettingsDto { IsEnabled = true, SmtpHost = "127.0.0.1", SmtpPort = sink.Port, EnableSsl = false, FromAddress = "ebys@kurum.gov.tr" }, null, "admin");
        // The subject template uses the {{DocumentNumber}} placeholder that the assertion expects
        // to be filled in.
        await settings.SaveNotificationTemplateSettingsAsync(new NotificationTemplateSettingsDto { SubjectTemplate = "{{DocumentNumber}} numaralı evrak" }, null, "admin");
        // The document is saved first so that context.DocumentId can be resolved to its number
        // when the subject is built.
        var document = new Document { DocumentNumber = "E-2024-0042", Title = "Kira", Subject = "Kira sözleşmesi", CreatedBy = "test" };
        var uow = scope.Get<IUnitOfWork>();
        await uow.Documents.AddAsync(document);
        await uow.SaveChangesAsync();
        await scope.Get<IAutomationRuleService>().CreateAsync(
            Rule(AutomationScope.Personal, "Kira e-postası", AutomationTriggerType.IncomingRegistered, AutomationActionType.SendEmail, burak.UserId, null), burak.UserId, "Burak Demir", false);

        var context = new AutomationEvaluationContextDto { Subject = "Kira sözleşmesi", DocumentType = DocumentType.Incoming, DocumentId = document.Id };
        Assert.Empty((await scope.Get<IAutomationExecutionService>().ExecuteTriggerAsync(AutomationTriggerType.IncomingRegistered, context, burak.UserId, "Burak Demir")).Errors);

        var mail = await File.ReadAllTextAsync(Assert.Single(Directory.GetFiles(mailFolder, "*.eml")));
        // The subject contains a non-ASCII letter, so it is compared after the header is decoded
        // with the helper from NotificationEmailTests.
        Assert.Equal("E-2024-0042 numaralı evrak", NotificationEmailTests.DecodedSubject(mail));
        Directory.Delete(mailFolder, true);
    }

    [Fact]
    public async Task Rules_without_a_condition_and_other_users_personal_rules_are_refused()
    {
        using var host = new TestHost();
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var burak = await TestData.AddPersonAsync(host, "Burak", "Demir", ayse.DepartmentId);
        using var scope = host.Scope(ayse.UserId);
        var rules = scope.Get<IAutomationRuleService>();
        var mine = Rule(AutomationScope.Personal, "Kişisel", AutomationTriggerType.IncomingRegistered, AutomationActionType.SendNotification, ayse.UserId, "Yeni evrak");

        // A rule with no conditions and a rule with no actions are both refused before anything is
        // saved.
        await Assert.ThrowsAsync<InvalidOperationException>(() => rules.CreateAsync(mine with { Conditions = [] }, ayse.UserId, "Ayşe Yılmaz", false));
        await Assert.ThrowsAsync<InvalidOperationException>(() => rules.CreateAsync(mine with { Actions = [] }, ayse.UserId, "Ayşe Yılmaz", false));
        var rule = await rules.CreateAsync(mine, ayse.UserId, "Ayşe Yılmaz", false);

        // Another user, even with institution rights, cannot see someone's personal rule:
        // GetByIdAsync returns null rather than throwing.
        Assert.Null(await rules.GetByIdAsync(rule.Id, burak.UserId, canEditInstitution: true));
        var update = new UpdateAutomationRuleDto(rule.Id, AutomationScope.Personal, "Ele geçirilmiş", rule.TriggerType, rule.Priority, false, true) { Conditions = mine.Conditions, Actions = mine.Actions };
        // Updating or deleting someone else's personal rule throws UnauthorizedAccessException,
        // unlike the validation failures above.
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => rules.UpdateAsync(update, burak.UserId, "Burak Demir", true));
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => rules.DeleteAsync(rule.Id, burak.UserId, "Burak Demir", true));
        // After the refused attempts, the owner's rule still has its original name, and no
        // institution rule was created.
        Assert.Equal(["Kişisel"], (await rules.GetPersonalRulesAsync(ayse.UserId)).Select(x => x.Name));
        Assert.Empty(await rules.GetInstitutionRulesAsync());
    }

    /// <summary>
    /// The default rule has priority 10, one condition requiring the subject to start with "kira",
    /// and one action aimed at the target user with the given text.
    /// </summary>
    private static CreateAutomationRuleDto Rule(AutomationScope scope, string name, AutomationTriggerType trigger, AutomationActionType action, Guid target, string? text) =>
        new(scope, name, trigger, 10, false, true)
        {
            Conditions = [Condition(AutomationConditionField.Subject, AutomationOperator.StartsWith, "kira", 0)],
            Actions = [new AutomationActionDto(null, action, null, target, null, text, null, 0)]
        };

    /// <summary>
    /// A null id marks the condition as new, and order sets its position among the rule's
    /// conditions.
    /// </summary>
    private static AutomationConditionDto Condition(AutomationConditionField field, AutomationOperator op, string value, int order) =>
        new(null, field, op, value, order);
}
