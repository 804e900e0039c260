/*
 * Runs configured automation rules against a document context in two modes. For a new draft, rules
 * for the DocumentDraftCreated trigger are matched, and their preset actions are folded into one
 * set of defaults: signatories, distribution, content and Sdp code. This mode adds and saves
 * nothing. For other triggers, each matching rule's notification, email, SMS and incoming-route
 * actions are carried out per target user. Every attempt is written to an execution log under a
 * key, so a repeat of the same rule, action, trigger, document and user is skipped, and
 * SaveChangesAsync is called once at the end. Rule selection, condition matching and action
 * ordering are shared by both modes, and all data access goes through the unit of work.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Microsoft.Extensions.Logging;
using System.Net;

namespace Ebys.Application.Services;

public class AutomationExecutionService : IAutomationExecutionService
{
    private readonly IUnitOfWork _uow;
    private readonly ISystemSettingService _systemSettingService;
    private readonly IEmailNotificationSender _emailSender;
    private readonly ISmsNotificationSender _smsSender;
    private readonly ILogger<AutomationExecutionService> _logger;

    public AutomationExecutionService(
        IUnitOfWork uow,
        ISystemSettingService systemSettingService,
        IEmailNotificationSender emailSender,
        ISmsNotificationSender smsSender,
        ILogger<AutomationExecutionService> logger)
    {
        _uow = uow;
        _systemSettingService = systemSettingService;
        _emailSender = emailSender;
        _smsSender = smsSender;
        _logger = logger;
    }

    public async Task<AutomationDraftDefaultsDto> EvaluateDraftDefaultsAsync(AutomationEvaluationContextDto context, Guid currentUserId)
    {
        // Matching rules arrive ordered institution-first, then by Priority and CreatedDate, so a
        // rule later in this loop overrides values set by an earlier one.
        var rules = await GetMatchingRulesAsync(AutomationTriggerType.DocumentDraftCreated, context, currentUserId);

        // Each accumulator is replaced, not merged, by any action that sets it. If two rules both
        // apply a distribution preset, only the second rule's items remain.
        var signatories = new List<ApprovalFlowPresetItemDto>();
        var distributions = new List<PresetDistributionItemDto>();
        string? htmlContent = null;
        Guid? sdpCodeId = null;
        string? sdpCodeDisplay = null;
        var appliedRules = new List<string>();

        foreach (var rule in rules)
        {
            bool stopAfterRule = false;
            var actions = await GetRuleActionsAsync(rule.Id);
            foreach (var action in actions)
            {
                switch (action.ActionType)
                {
                    case AutomationActionType.ApplyApprovalPreset:
                        // A null PresetId yields an empty list, which clears signatories set by an
                        // earlier rule.
                        signatories = await ResolveApprovalFlowPresetAsync(action.PresetId);
                        break;
                    case AutomationActionType.ApplyDistributionPreset:
                        distributions = await ResolveDistributionPresetAsync(action.PresetId);
                        break;
                    case AutomationActionType.ApplyComposePreset:
                    {
                        // A compose preset sets the Sdp code and replaces the distribution list.
                        // When its id is null or not found, nothing changes, unlike the approval
                        // and distribution cases above.
                        var preset = await ResolveComposePresetAsync(action.PresetId);
                        if (preset != null)
                        {
                            sdpCodeId = preset.SdpCodeId;
                            sdpCodeDisplay = preset.SdpCodeDisplay;
                            distributions = preset.DistributionItems.ToList();
                        }
                        break;
                    }
                    case AutomationActionType.ApplyContentTemplate:
                        // A null or unknown template id resets htmlContent to null.
                        htmlContent = await ResolveContentTemplateAsync(action.PresetId);
                        break;
                }
            }

            // A rule counts as applied once its actions are processed, even if none of them is a
            // handled type. StopProcessing then ends evaluation, so rules later in the order are
            // never consulted.
            appliedRules.Add(rule.Name);
            if (rule.StopProcessing)
            {
                stopAfterRule = true;
            }

            if (stopAfterRule)
            {
                break;
            }
        }

        return new AutomationDraftDefaultsDto
        {
            SdpCodeId = sdpCodeId,
            SdpCodeDisplay = sdpCodeDisplay,
            HtmlContent = htmlContent,
            Signatories = signatories,
            DistributionItems = distributions,
            AppliedRuleNames = appliedRules
        };
    }

    public async Task<AutomationExecutionResultDto> ExecuteTriggerAsync(AutomationTriggerType triggerType, AutomationEvaluationContextDto context, Guid currentUserId, string performedBy)
    {
        // Rules use the same ordering as draft evaluation. Preset actions are skipped inside
        // ExecuteActionAsync, so here only notification, email, SMS and incoming-route actions do
        // any work.
        var rules = await GetMatchingRulesAsync(triggerType, context, currentUserId);
        var appliedRules = new List<string>();
        var errors = new List<string>();

        foreach (var rule in rules)
        {
            // Failures are isolated per rule: an exception from any action is logged and added to
            // errors, and the loop moves on to the next rule. Actions after the one that threw do
            // not run. Because the break sits inside the try, a failing rule marked StopProcessing
            // does not halt later rules.
            try
            {
                var actions = await GetRuleActionsAsync(rule.Id);
                foreach (var action in actions)
                {
                    await ExecuteActionAsync(rule, action, triggerType, context, performedBy);
                }

                appliedRules.Add(rule.Name);
                if (rule.StopProcessing)
                {
                    break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Automation rule failed. RuleId: {RuleId}", rule.Id);
                errors.Add($"{rule.Name}: {ex.Message}");
            }
        }

        // Saving happens once, after every rule. Routes, notifications and both success and
        // failure log entries added by ExecuteActionAsync reach this single call, because
        // exceptions are caught above before getting here.
        await _uow.SaveChangesAsync();

        return new AutomationExecutionResultDto
        {
            AppliedRuleNames = appliedRules,
            Errors = errors
        };
    }

    private async Task ExecuteActionAsync(
        AutomationRule rule,
        AutomationRuleAction action,
        AutomationTriggerType triggerType,
        AutomationEvaluationContextDto context,
        string performedBy)
    {
        // Preset actions only shape draft defaults in EvaluateDraftDefaultsAsync and have no side
        // effect here. They return without resolving users or writing a log.
        if (action.ActionType is AutomationActionType.ApplyApprovalPreset or AutomationActionType.ApplyDistributionPreset or AutomationActionType.ApplyComposePreset or AutomationActionType.ApplyContentTemplate)
        {
            return;
        }

        // Users are resolved before any action runs. An empty result fails every action type
        // except CreateIncomingRoute, whose target is resolved separately from the action's user
        // or its department's manager.
        var targetUsers = await ResolveTargetUsersAsync(action);
        if (!targetUsers.Any() && action.ActionType != AutomationActionType.CreateIncomingRoute)
        {
            throw new InvalidOperationException("Aksiyon için hedef kullanıcı çözümlenemedi.");
        }

        // DefaultIfEmpty(null) turns an empty user list into one pass with a null user. A route
        // action with no active users therefore still runs once, with a key ending in none.
        foreach (var targetUser in targetUsers.DefaultIfEmpty(null))
        {
            // The key makes each action run once per rule, trigger, document and user: when a log
            // row with the same key is found, this user is skipped.
            var executionKey = BuildExecutionKey(rule.Id, action.Id, triggerType, context.DocumentId, targetUser?.Id);
            var existingLog = await _uow.AutomationExecutionLogs.FirstOrDefaultAsync(x => x.ExecutionKey == executionKey);
            if (existingLog != null)
            {
                continue;
            }

            try
            {
                switch (action.ActionType)
                {
                    case AutomationActionType.SendNotification:
                        if (targetUser != null)
                        {
                            await SendInAppNotificationAsync(targetUser.Id, triggerType, context, action.TemplateText, performedBy);
                        }
                        break;

                    case AutomationActionType.SendEmail:
                        if (targetUser != null && !string.IsNullOrWhiteSpace(targetUser.Email))
                        {
                            await SendEmailAsync(targetUser.Email, triggerType, context, action.TemplateText);
                        }
                        break;

                    case AutomationActionType.SendSms:
                        if (targetUser != null && !string.IsNullOrWhiteSpace(targetUser.PhoneNumber))
                        {
                            await SendSmsAsync(targetUser.PhoneNumber, triggerType, context, action.TemplateText);
                        }
                        break;

                    case AutomationActionType.CreateIncomingRoute:
                        await CreateIncomingRouteAsync(context.DocumentId, action, performedBy);
                        break;
                }

                // A success log is added only after the switch returns without throwing. Its
                // ExecutionKey is what the lookup above matches on later runs.
                await _uow.AutomationExecutionLogs.AddAsync(new AutomationExecutionLog
                {
                    AutomationRuleId = rule.Id,
                    TriggerType = triggerType,
                    DocumentId = context.DocumentId,
                    TargetUserId = targetUser?.Id,
                    ExecutionKey = executionKey,
                    IsSuccess = true,
                    ExecutedAtUtc = DateTime.UtcNow,
                    CreatedBy = performedBy
                });

                // The route target does not depend on the loop user, so one route per action is enough.
                if (action.ActionType == AutomationActionType.CreateIncomingRoute)
                {
                    break;
                }
            }
            catch (Exception ex)
            {
                // The failure is logged under the same key and then rethrown. ExecuteTriggerAsync
                // records the rule error, and the remaining users of this action are not
                // processed.
                await _uow.AutomationExecutionLogs.AddAsync(new AutomationExecutionLog
                {
                    AutomationRuleId = rule.Id,
                    TriggerType = triggerType,
                    DocumentId = context.DocumentId,
                    TargetUserId = targetUser?.Id,
                    ExecutionKey = executionKey,
                    IsSuccess = false,
                    ErrorMessage = ex.Message,
                    ExecutedAtUtc = DateTime.UtcNow,
                    CreatedBy = performedBy
                });

                throw;
            }
        }
    }

    /// <summary>
    /// Builds a notification for one user, with a title chosen by trigger and the custom or default
    /// message. The link points to the document view only when a document id is present. The
    /// notification is handed to NotificationOutboxWriter with the same unit of work rather than
    /// sent here.
    /// </summary>
    private async Task SendInAppNotificationAsync(Guid userId, AutomationTriggerType triggerType, AutomationEvaluationContextDto context, string? customMessage, string performedBy)
    {
        var notification = new Notification
        {
            UserId = userId,
            Title = BuildNotificationTitle(triggerType),
            Message = BuildMessage(context, customMessage),
            Link = context.DocumentId.HasValue ? $"/Document/View/{context.DocumentId}" : null,
            CreatedBy = performedBy
        };

        await NotificationOutboxWriter.AddAsync(_uow, notification);
    }

    /// <summary>
    /// Subject and HTML body both come from the notification template settings. Only the body has
    /// its substituted values HTML-encoded; the subject uses the identity overload of
    /// ApplyTemplate.
    /// </summary>
    private async Task SendEmailAsync(string toEmail, AutomationTriggerType triggerType, AutomationEvaluationContextDto context, string? customMessage)
    {
        var templateSettings = await _systemSettingService.GetNotificationTemplateSettingsAsync();
        // The document number is looked up only when the context has a document id. A document
        // that is not found also gives null, which ApplyTemplate renders as -.
        var documentNumber = context.DocumentId is { } documentId ? (await _uow.Documents.GetByIdAsync(documentId))?.DocumentNumber : null;
        var subject = ApplyTemplate(templateSettings.SubjectTemplate, triggerType, context, customMessage, documentNumber);
        var html = ApplyTemplate(templateSettings.HtmlTemplate, triggerType, context, customMessage, documentNumber, value => WebUtility.HtmlEncode(value));

        await _emailSender.SendAsync(new SendEmailMessageDto(toEmail, subject, html));
    }

    private async Task SendSmsAsync(string phoneNumber, AutomationTriggerType triggerType, AutomationEvaluationContextDto context, string? customMessage)
    {
        // The SMS text is the trimmed custom message when one is set, otherwise BuildMessage's
        // subject-based default.
        var message = BuildMessage(context, customMessage);
        if (string.IsNullOrWhiteSpace(message))
        {
            message = BuildNotificationTitle(triggerType) + " - " + context.Subject;
        }

        await _smsSender.SendAsync(new SendSmsMessageDto(phoneNumber, message));
    }

    /// <summary>
    /// Creates at most one top-level pending route on an incoming document. A null id, a missing
    /// document or a non-incoming document returns silently, and the caller still logs that as
    /// success.
    /// </summary>
    private async Task CreateIncomingRouteAsync(Guid? documentId, AutomationRuleAction action, string performedBy)
    {
        if (documentId == null)
        {
            return;
        }

        var document = await _uow.Documents.GetByIdAsync(documentId.Value);
        if (document == null || document.DocumentType != DocumentType.Incoming)
        {
            return;
        }

        var (targetUserId, targetDepartmentId) = await ResolveRouteTargetAsync(action);

        // An existing top-level route (no parent) to the same user and department means nothing is
        // added. Because the department is compared too, a direct-user route and a department
        // route to that same manager count as different.
        var existingRoutes = await _uow.DocumentRoutes.FindAsync(x =>
            x.DocumentId == documentId.Value &&
            x.TargetUserId == targetUserId &&
            x.TargetDepartmentId == targetDepartmentId &&
            x.ParentRouteId == null);

        if (existingRoutes.Any())
        {
            return;
        }

        var now = DateTime.UtcNow;
        // Only positions active now are considered: status Active, already started, and either
        // open-ended or ending in the future.
        var positions = await _uow.UserPositions.FindAsync(x =>
            x.UserId == targetUserId &&
            x.Status == UserPositionStatus.Active &&
            x.StartAtUtc <= now &&
            (!x.EndAtUtc.HasValue || x.EndAtUtc > now));

        // Primary positions sort first, because true orders above false in descending order; among
        // equals the earliest start wins. With no match, the position fields on the route stay
        // null.
        var targetPosition = positions
            .OrderByDescending(x => x.IsPrimary)
            .ThenBy(x => x.StartAtUtc)
            .FirstOrDefault();

        // The creator falls back to the target user when the document has no owner. The route type
        // defaults to ForAction, and the action's template text becomes the note.
        await _uow.DocumentRoutes.AddAsync(new DocumentRoute
        {
            DocumentId = documentId.Value,
            TargetUserId = targetUserId,
            TargetUserPositionId = targetPosition?.Id,
            TargetOrganizationPositionId = targetPosition?.OrganizationPositionId,
            TargetDepartmentId = targetDepartmentId,
            CreatedByUserId = document.OwnerUserId ?? targetUserId,
            CreatedByUserPositionId = document.OwnerUserPositionId,
            RouteType = action.RouteType ?? DocumentRouteType.ForAction,
            Status = DocumentRouteStatus.Pending,
            Note = action.TemplateText,
            CreatedBy = performedBy,
            UpdatedBy = performedBy
        });
    }

    /// <summary>
    /// A direct target user takes precedence and carries no department. Otherwise the department's
    /// manager becomes the target and the department id is kept: department D with manager M yields
    /// (M, D). A missing target, department or manager throws, which fails the rule.
    /// </summary>
    private async Task<(Guid UserId, Guid? DepartmentId)> ResolveRouteTargetAsync(AutomationRuleAction action)
    {
        if (action.TargetUserId.HasValue)
        {
            return (action.TargetUserId.Value, null);
        }

        if (!action.TargetDepartmentId.HasValue)
        {
            throw new InvalidOperationException("Incoming route aksiyonu için hedef tanımlı değil.");
        }

        var department = await _uow.Departments.GetByIdAsync(action.TargetDepartmentId.Value)
            ?? throw new InvalidOperationException("Hedef birim bulunamadı.");

        if (!department.ManagerUserId.HasValue)
        {
            throw new InvalidOperationException($"\"{department.Name}\" birimi için aktif yönetici tanımlı değil.");
        }

        return (department.ManagerUserId.Value, department.Id);
    }

    /// <summary>
    /// Collects at most two users: the action's direct user, then the manager of its target
    /// department. Inactive or missing users are left out, and a manager who is also the direct
    /// user is added only once.
    /// </summary>
    private async Task<List<User>> ResolveTargetUsersAsync(AutomationRuleAction action)
    {
        var users = new List<User>();

        if (action.TargetUserId.HasValue)
        {
            var directUser = await _uow.Users.GetByIdAsync(action.TargetUserId.Value);
            if (directUser != null && directUser.IsActive)
            {
                users.Add(directUser);
            }
        }

        if (action.TargetDepartmentId.HasValue)
        {
            var department = await _uow.Departments.GetByIdAsync(action.TargetDepartmentId.Value);
            if (department?.ManagerUserId != null)
            {
                var manager = await _uow.Users.GetByIdAsync(department.ManagerUserId.Value);
                if (manager != null && manager.IsActive && users.All(x => x.Id != manager.Id))
                {
                    users.Add(manager);
                }
            }
        }

        return users;
    }

    /// <summary>
    /// Institution rules and the current user's own rules for this trigger are combined and sorted.
    /// All institution rules come before personal ones, then lower Priority first, then older
    /// CreatedDate first. For example, an institution rule with Priority 5 runs before a personal
    /// rule with Priority 1.
    /// </summary>
    private async Task<List<AutomationRule>> GetMatchingRulesAsync(AutomationTriggerType triggerType, AutomationEvaluationContextDto context, Guid currentUserId)
    {
        var institutionRules = await _uow.AutomationRules.FindAsync(x =>
            x.IsActive &&
            x.Scope == AutomationScope.Institution &&
            x.TriggerType == triggerType);

        var personalRules = await _uow.AutomationRules.FindAsync(x =>
            x.IsActive &&
            x.Scope == AutomationScope.User &&
            x.OwnerUserId == currentUserId &&
            x.TriggerType == triggerType);

        var orderedRules = institutionRules
            .Concat(personalRules)
            .OrderBy(x => x.Scope == AutomationScope.Institution ? 0 : 1)
            .ThenBy(x => x.Priority)
            .ThenBy(x => x.CreatedDate)
            .ToList();

        var result = new List<AutomationRule>();
        foreach (var rule in orderedRules)
        {
            // Conditions are loaded per rule. A rule matches only if it has at least one condition
            // and every condition holds, so a rule with no conditions never fires.
            var conditions = await _uow.AutomationRuleConditions.FindAsync(x => x.AutomationRuleId == rule.Id);
            if (conditions.Any() && conditions.All(condition => MatchesCondition(condition, context)))
            {
                result.Add(rule);
            }
        }

        return result;
    }

    private async Task<List<AutomationRuleAction>> GetRuleActionsAsync(Guid ruleId)
    {
        var actions = await _uow.AutomationRuleActions.FindAsync(x => x.AutomationRuleId == ruleId);
        // Actions run in ascending Order.
        return actions.OrderBy(x => x.Order).ToList();
    }

    private async Task<List<ApprovalFlowPresetItemDto>> ResolveApprovalFlowPresetAsync(Guid? presetId)
    {
        if (!presetId.HasValue)
        {
            return [];
        }

        // All users, titles and departments are loaded once into lookups, so each preset item
        // resolves names without a query of its own.
        var users = (await _uow.Users.GetAllAsync()).ToDictionary(x => x.Id);
        var titles = (await _uow.Titles.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);
        var departments = (await _uow.Departments.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);

        var items = await _uow.ApprovalFlowPresetItems.FindAsync(x => x.ApprovalFlowPresetId == presetId.Value);

        return items
            .OrderBy(x => x.Order)
            .Select(x =>
            {
                // An unknown user still produces an item, with a fixed fallback name and null
                // title and department. A user with no title or department, or with an id missing
                // from the lookup, also gives null.
                users.TryGetValue(x.UserId, out var user);
                var titleName = user?.TitleId.HasValue == true && titles.TryGetValue(user.TitleId.Value, out var title) ? title : null;
                var departmentName = user?.DepartmentId.HasValue == true && departments.TryGetValue(user.DepartmentId.Value, out var department) ? department : null;

                return new ApprovalFlowPresetItemDto(
                    x.UserId,
                    user?.FullName ?? "Bilinmeyen Kullanıcı",
                    titleName,
                    departmentName,
                    x.SignatoryType,
                    x.Order);
            })
            .ToList();
    }

    private async Task<List<PresetDistributionItemDto>> ResolveDistributionPresetAsync(Guid? presetId)
    {
        if (!presetId.HasValue)
        {
            return [];
        }

        // Items are copied field by field to DTOs, sorted by Order. An unknown preset id simply
        // yields an empty list.
        var items = await _uow.DistributionPlanPresetItems.FindAsync(x => x.DistributionPlanPresetId == presetId.Value);
        return items
            .OrderBy(x => x.Order)
            .Select(x => new PresetDistributionItemDto(x.DepartmentId, x.UserId, x.DisplayText, x.DistributionType, x.Order))
            .ToList();
    }

    private async Task<DocumentComposePresetDto?> ResolveComposePresetAsync(Guid? presetId)
    {
        if (!presetId.HasValue)
        {
            return null;
        }

        var preset = await _uow.DocumentComposePresets.GetByIdAsync(presetId.Value);
        if (preset == null)
        {
            return null;
        }

        var distributionItems = await _uow.DocumentComposePresetDistributionItems.FindAsync(x => x.DocumentComposePresetId == preset.Id);
        var distributions = distributionItems
            .OrderBy(x => x.Order)
            .Select(x => new PresetDistributionItemDto(x.DepartmentId, x.UserId, x.DisplayText, x.DistributionType, x.Order))
            .ToList();

        // The Sdp code is shown as Code - Name: Code 010 and Name Archive give 010 - Archive. A
        // missing code leaves the display null, while SdpCodeId is still copied.
        var sdpCode = preset.SdpCodeId.HasValue
            ? await _uow.SdpCodes.GetByIdAsync(preset.SdpCodeId.Value)
            : null;

        return new DocumentComposePresetDto(preset.Id, preset.Name, preset.Subject)
        {
            SdpCodeId = preset.SdpCodeId,
            SdpCodeDisplay = sdpCode == null ? null : $"{sdpCode.Code} - {sdpCode.Name}",
            DistributionItems = distributions
        };
    }

    private async Task<string?> ResolveContentTemplateAsync(Guid? presetId)
    {
        if (!presetId.HasValue)
        {
            return null;
        }

        // PresetId here holds a content template id. The template's HtmlContent is returned, or
        // null when the template is not found.
        var template = await _uow.ContentTemplates.GetByIdAsync(presetId.Value);
        return template?.HtmlContent;
    }

    private static bool MatchesCondition(AutomationRuleCondition condition, AutomationEvaluationContextDto context)
    {
        // An empty or whitespace field value never matches, whatever the operator.
        var actualValue = GetFieldValue(condition.Field, context);
        if (string.IsNullOrWhiteSpace(actualValue))
        {
            return false;
        }

        // Comparisons are case-insensitive against the trimmed condition value. An empty string is
        // contained in and starts every string, so Contains and StartsWith with no value match any
        // non-empty field. InList splits on commas: the value "A, b,," gives A and b, so the field
        // value B matches.
        var conditionValue = condition.Value?.Trim() ?? string.Empty;
        return condition.Operator switch
        {
            AutomationOperator.Equals => string.Equals(actualValue, conditionValue, StringComparison.OrdinalIgnoreCase),
            AutomationOperator.Contains => actualValue.Contains(conditionValue, StringComparison.OrdinalIgnoreCase),
            AutomationOperator.StartsWith => actualValue.StartsWith(conditionValue, StringComparison.OrdinalIgnoreCase),
            AutomationOperator.InList => conditionValue
                .Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
                .Any(x => string.Equals(actualValue, x, StringComparison.OrdinalIgnoreCase)),
            _ => false
        };
    }

    /// <summary>
    /// Enum and id fields are compared through ToString. A condition on an id must therefore hold
    /// the Guid in its default hyphenated format, and a condition on an enum must hold the member
    /// name.
    /// </summary>
    private static string? GetFieldValue(AutomationConditionField field, AutomationEvaluationContextDto context)
    {
        return field switch
        {
            AutomationConditionField.DocumentType => context.DocumentType?.ToString(),
            AutomationConditionField.Subject => context.Subject,
            AutomationConditionField.IncomingSource => context.IncomingSource,
            AutomationConditionField.IncomingDeliveryChannel => context.IncomingDeliveryChannel?.ToString(),
            AutomationConditionField.ConfidentialityLevel => context.ConfidentialityLevel?.ToString(),
            AutomationConditionField.OwnerDepartmentId => context.OwnerDepartmentId?.ToString(),
            AutomationConditionField.SdpCodeId => context.SdpCodeId?.ToString(),
            AutomationConditionField.RecipientType => context.RecipientType?.ToString(),
            AutomationConditionField.WorkflowActionType => context.WorkflowActionType,
            _ => null
        };
    }

    private static string BuildExecutionKey(
        Guid ruleId,
        Guid actionId,
        AutomationTriggerType triggerType,
        Guid? documentId,
        Guid? targetUserId)
    {
        // Guids use the N format (32 hex digits, no hyphens), and a missing document or user
        // becomes none. This gives keys such as
        // <rule>:<action>:IncomingDocumentCreated:none:<user>.
        return $"{ruleId:N}:{actionId:N}:{triggerType}:{documentId?.ToString("N") ?? "none"}:{targetUserId?.ToString("N") ?? "none"}";
    }

    /// <summary>
    /// Triggers without their own title, including DocumentDraftCreated, get the general fallback
    /// title.
    /// </summary>
    private static string BuildNotificationTitle(AutomationTriggerType triggerType) => triggerType switch
    {
        AutomationTriggerType.IncomingDocumentCreated => "Gelen Evrak Otomasyonu",
        AutomationTriggerType.IncomingDocumentDistributed => "Gelen Evrak Havale Otomasyonu",
        AutomationTriggerType.WorkflowActionCompleted => "İş Akışı Otomasyonu",
        _ => "Belge Otomasyonu"
    };

    /// <summary>
    /// A non-blank custom message wins and is trimmed. Otherwise a fixed default is used, quoting
    /// the subject when there is one, so the result is never blank.
    /// </summary>
    private static string BuildMessage(AutomationEvaluationContextDto context, string? customMessage)
    {
        if (!string.IsNullOrWhiteSpace(customMessage))
        {
            return customMessage.Trim();
        }

        return string.IsNullOrWhiteSpace(context.Subject)
            ? "Belge için otomasyon kuralı çalıştı."
            : $"\"{context.Subject}\" konulu belge için otomasyon kuralı çalıştı.";
    }

    private static string ApplyTemplate(
        string? template,
        AutomationTriggerType triggerType,
        AutomationEvaluationContextDto context,
        string? customMessage,
        string? documentNumber)
    {
        // Passing an identity encoder leaves substituted values unchanged.
        return ApplyTemplate(template, triggerType, context, customMessage, documentNumber, static value => value);
    }

    private static string ApplyTemplate(
        string? template,
        AutomationTriggerType triggerType,
        AutomationEvaluationContextDto context,
        string? customMessage,
        string? documentNumber,
        Func<string, string> encode)
    {
        // Every substituted value goes through encode, while the template text itself does not.
        // With HTML encoding, the template {{subject}} ({{DocumentNumber}}) with subject A & B and
        // no number gives A &amp; B (-). A null subject becomes -, and a missing document id makes
        // the link #.
        var message = BuildMessage(context, customMessage);
        // Tokens are matched case-insensitively, and tokens absent from the template are left
        // alone. A null template yields an empty string. DocumentNumber is filled with the
        // document's number, "-" when it has none.
        return (template ?? string.Empty)
            .Replace("{{EventName}}", encode(BuildNotificationTitle(triggerType)), StringComparison.OrdinalIgnoreCase)
            .Replace("{{DocumentNumber}}", encode(string.IsNullOrWhiteSpace(documentNumber) ? "-" : documentNumber), StringComparison.OrdinalIgnoreCase)
            .Replace("{{Subject}}", encode(context.Subject ?? "-"), StringComparison.OrdinalIgnoreCase)
            .Replace("{{Message}}", encode(message), StringComparison.OrdinalIgnoreCase)
            .Replace("{{DocumentLink}}", encode(context.DocumentId.HasValue ? $"/Document/View/{context.DocumentId}" : "#"), StringComparison.OrdinalIgnoreCase);
    }
}
