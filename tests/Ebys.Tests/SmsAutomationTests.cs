/*
 * Runs an automation rule end to end. It seeds a user with a phone number and a rule on incoming
 * registrations that has a subject condition and an SMS action. It then executes the trigger with
 * a matching subject and checks the stub SMS sender's file in a temporary folder.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

public class SmsAutomationTests
{
    [Fact]
    public async Task Automation_rule_with_an_sms_action_writes_the_sms_for_the_target_user()
    {
        var smsFolder = Directory.CreateTempSubdirectory("ebys-sms-").FullName;
        try
        {
            // Points the stub SMS sender at the temporary folder. The host is disposed when the
            // try block ends, before finally deletes the folder.
            using var host = new TestHost(new Dictionary<string, string?> { ["Stubs:SmsFolder"] = smsFolder });
            var user = new User { FirstName = "Mehmet", LastName = "Sms", Email = "m@kurum.gov.tr", PhoneNumber = "+905551112233" };
            using (var seed = host.Scope())
            {
                var uow = seed.Get<IUnitOfWork>();
                var rule = new AutomationRule { Name = "Gelen evrak SMS", Scope = AutomationScope.Institution, TriggerType = AutomationTriggerType.IncomingRegistered };
                await uow.Users.AddAsync(user);
                await uow.AutomationRules.AddAsync(rule);
                // The condition matches because the subject passed to the trigger contains this
                // word.
                await uow.AutomationRuleConditions.AddAsync(new AutomationRuleCondition { AutomationRuleId = rule.Id, Field = AutomationConditionField.Subject, Operator = AutomationOperator.Contains, Value = "ihale" });
                await uow.AutomationRuleActions.AddAsync(new AutomationRuleAction { AutomationRuleId = rule.Id, ActionType = AutomationActionType.SendSms, TargetUserId = user.Id, TemplateText = "Yeni ihale evrakı geldi." });
                await uow.SaveChangesAsync();
            }

            using var scope = host.Scope(user.Id);
            var result = await scope.Get<IAutomationExecutionService>().ExecuteTriggerAsync(
                AutomationTriggerType.IncomingRegistered, new AutomationEvaluationContextDto { Subject = "2025 ihale duyurusu" }, user.Id, "sistem");

            Assert.Empty(result.Errors);
            // Exactly one file shows that the action ran once. The file begins with the
            // recipient's number and holds the action's template text.
            var sms = await File.ReadAllTextAsync(Assert.Single(Directory.GetFiles(smsFolder)));
            Assert.StartsWith("To: +905551112233", sms);
            Assert.Contains("Yeni ihale evrakı geldi.", sms);
        }
        finally
        {
            Directory.Delete(smsFolder, true);
        }
    }
}
