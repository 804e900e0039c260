/*
 * Manages automation rules and their ordered conditions and actions through a unit of work, and
 * returns them as DTOs that carry owner, target user, department and preset names. Reads filter by
 * scope, either institution-wide or one user's personal rules. Single reads, updates and deletes
 * first pass an access check. Create and update require at least one condition and one action, and
 * turn the scope to personal when the caller cannot edit institution rules. They then replace all
 * child rows before calling SaveChangesAsync once.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class AutomationRuleService : IAutomationRuleService
{
    private readonly IUnitOfWork _uow;

    public AutomationRuleService(IUnitOfWork uow) => _uow = uow;

    public async Task<IEnumerable<AutomationRuleDto>> GetInstitutionRulesAsync()
    {
        var rules = await _uow.AutomationRules.FindAsync(x => x.Scope == AutomationScope.Institution);
        // Rules sort by descending priority, with ties broken by name. For example, priorities 5
        // "B", 5 "A" and 1 "C" come back as A, B, C.
        return await MapRulesAsync(rules.OrderByDescending(x => x.Priority).ThenBy(x => x.Name));
    }

    public async Task<IEnumerable<AutomationRuleDto>> GetPersonalRulesAsync(Guid userId)
    {
        var rules = await _uow.AutomationRules.FindAsync(x =>
            x.Scope == AutomationScope.Personal &&
            x.OwnerUserId == userId);

        return await MapRulesAsync(rules.OrderByDescending(x => x.Priority).ThenBy(x => x.Name));
    }

    public async Task<AutomationRuleDto?> GetByIdAsync(Guid id, Guid currentUserId, bool canEditInstitution)
    {
        var rule = await _uow.AutomationRules.GetByIdAsync(id);
        // A missing rule and a rule the caller may not access both give null, so callers cannot
        // tell the two cases apart.
        if (rule is null || !CanAccessRule(rule, currentUserId, canEditInstitution))
            return null;

        return await MapRuleAsync(rule);
    }

    public async Task<AutomationRuleDto> CreateAsync(
        CreateAutomationRuleDto dto,
        Guid currentUserId,
        string createdBy,
        bool canEditInstitution)
    {
        ValidateDto(dto.Conditions, dto.Actions);

        // If Institution is requested without the edit flag, the rule is quietly created as
        // Personal and owned by the current user rather than rejected.
        var normalizedScope = NormalizeScope(dto.Scope, canEditInstitution);
        var rule = new AutomationRule
        {
            Scope = normalizedScope,
            OwnerUserId = normalizedScope == AutomationScope.Personal ? currentUserId : null,
            Name = dto.Name.Trim(),
            Description = NormalizeNullable(dto.Description),
            TriggerType = dto.TriggerType,
            Priority = dto.Priority,
            StopProcessing = dto.StopProcessing,
            IsActive = dto.IsActive,
            CreatedBy = createdBy
        };

        await _uow.AutomationRules.AddAsync(rule);
        // Conditions and actions are linked through rule.Id before anything is saved. For a new
        // rule the delete step in the Replace methods finds no rows to remove.
        await ReplaceConditionsAsync(rule.Id, dto.Conditions, createdBy);
        await ReplaceActionsAsync(rule.Id, dto.Actions, createdBy);
        await _uow.SaveChangesAsync();

        return await MapRuleAsync(rule);
    }

    public async Task<AutomationRuleDto> UpdateAsync(
        UpdateAutomationRuleDto dto,
        Guid currentUserId,
        string updatedBy,
        bool canEditInstitution)
    {
        ValidateDto(dto.Conditions, dto.Actions);

        var rule = await _uow.AutomationRules.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("Otomasyon kuralı bulunamadı.");

        if (!CanAccessRule(rule, currentUserId, canEditInstitution))
            throw new UnauthorizedAccessException("Bu otomasyon kuralını düzenleme yetkiniz yok.");

        var normalizedScope = NormalizeScope(dto.Scope, canEditInstitution);
        rule.Scope = normalizedScope;
        // Institution rules always get a null owner, and personal rules are always reassigned to
        // the caller.
        rule.OwnerUserId = normalizedScope == AutomationScope.Personal ? currentUserId : null;
        rule.Name = dto.Name.Trim();
        rule.Description = NormalizeNullable(dto.Description);
        rule.TriggerType = dto.TriggerType;
        rule.Priority = dto.Priority;
        rule.StopProcessing = dto.StopProcessing;
        rule.IsActive = dto.IsActive;
        rule.UpdatedBy = updatedBy;

        _uow.AutomationRules.Update(rule);
        await ReplaceConditionsAsync(rule.Id, dto.Conditions, updatedBy);
        await ReplaceActionsAsync(rule.Id, dto.Actions, updatedBy);
        await _uow.SaveChangesAsync();

        return await MapRuleAsync(rule);
    }

    public async Task DeleteAsync(Guid id, Guid currentUserId, string deletedBy, bool canEditInstitution)
    {
        var rule = await _uow.AutomationRules.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Otomasyon kuralı bulunamadı.");

        if (!CanAccessRule(rule, currentUserId, canEditInstitution))
            throw new UnauthorizedAccessException("Bu otomasyon kuralını silme yetkiniz yok.");

        // The deleting user is recorded on the entity before it is handed to Delete.
        rule.UpdatedBy = deletedBy;
        _uow.AutomationRules.Delete(rule);
        await _uow.SaveChangesAsync();
    }

    private async Task<IEnumerable<AutomationRuleDto>> MapRulesAsync(IEnumerable<AutomationRule> rules)
    {
        var result = new List<AutomationRuleDto>();
        foreach (var rule in rules)
            result.Add(await MapRuleAsync(rule));

        return result;
    }

    /// <summary>
    /// Runs separate queries for the owner, the conditions and the actions. Each action adds up to
    /// three more lookups for its user, department and preset, so listing many rules costs many
    /// round trips.
    /// </summary>
    private async Task<AutomationRuleDto> MapRuleAsync(AutomationRule rule)
    {
        var owner = rule.OwnerUserId.HasValue
            ? await _uow.Users.GetByIdAsync(rule.OwnerUserId.Value)
            : null;

        var conditionEntities = await _uow.AutomationRuleConditions.FindAsync(x => x.AutomationRuleId == rule.Id);
        // Condition DTOs are returned in ascending Order as stored. The Order values are not
        // renumbered.
        var conditions = conditionEntities
            .OrderBy(x => x.Order)
            .Select(x => new AutomationConditionDto(x.Id, x.Field, x.Operator, x.Value, x.Order))
            .ToList();

        var actionEntities = await _uow.AutomationRuleActions.FindAsync(x => x.AutomationRuleId == rule.Id);
        var actions = new List<AutomationActionDto>();

        foreach (var action in actionEntities.OrderBy(x => x.Order))
        {
            // A target id that no longer resolves to a user or department leaves the matching name
            // null rather than failing.
            var user = action.TargetUserId.HasValue
                ? await _uow.Users.GetByIdAsync(action.TargetUserId.Value)
                : null;
            var department = action.TargetDepartmentId.HasValue
                ? await _uow.Departments.GetByIdAsync(action.TargetDepartmentId.Value)
                : null;

            actions.Add(new AutomationActionDto(
                action.Id,
                action.ActionType,
                action.PresetId,
                action.TargetUserId,
                action.TargetDepartmentId,
                action.TemplateText,
                action.RouteType,
                action.Order)
            {
                PresetName = await ResolvePresetNameAsync(action.ActionType, action.PresetId),
                TargetUserName = user?.FullName,
                TargetDepartmentName = department?.Name
            });
        }

        // Description, owner and child lists are set through initializers because the constructor
        // takes only the core fields.
        return new AutomationRuleDto(
            rule.Id,
            rule.Name,
            rule.Scope,
            rule.TriggerType,
            rule.Priority,
            rule.StopProcessing,
            rule.IsActive)
        {
            Description = rule.Description,
            OwnerUserId = rule.OwnerUserId,
            OwnerUserName = owner?.FullName,
            Conditions = conditions,
            Actions = actions
        };
    }

    /// <summary>
    /// Replaces the rule's conditions wholesale: every stored row is deleted and one new row is
    /// added per DTO. Ids sent in the DTOs are ignored, so each save produces fresh rows.
    /// </summary>
    private async Task ReplaceConditionsAsync(Guid ruleId, IEnumerable<AutomationConditionDto> items, string by)
    {
        var existing = await _uow.AutomationRuleConditions.FindAsync(x => x.AutomationRuleId == ruleId);
        foreach (var condition in existing)
            _uow.AutomationRuleConditions.Delete(condition);

        // A null list is treated as empty, although ValidateDto already rejects null or empty
        // input on the public paths. Value is trimmed and must not be null.
        foreach (var item in (items ?? []).OrderBy(x => x.Order))
        {
            await _uow.AutomationRuleConditions.AddAsync(new AutomationRuleCondition
            {
                AutomationRuleId = ruleId,
                Field = item.Field,
                Operator = item.Operator,
                Value = item.Value.Trim(),
                Order = item.Order,
                CreatedBy = by
            });
        }
    }

    /// <summary>
    /// Works like ReplaceConditionsAsync. Template text is normalized so that blank text is stored
    /// as null.
    /// </summary>
    private async Task ReplaceActionsAsync(Guid ruleId, IEnumerable<AutomationActionDto> items, string by)
    {
        var existing = await _uow.AutomationRuleActions.FindAsync(x => x.AutomationRuleId == ruleId);
        foreach (var action in existing)
            _uow.AutomationRuleActions.Delete(action);

        foreach (var item in (items ?? []).OrderBy(x => x.Order))
        {
            await _uow.AutomationRuleActions.AddAsync(new AutomationRuleAction
            {
                AutomationRuleId = ruleId,
                ActionType = item.ActionType,
                PresetId = item.PresetId,
                TargetUserId = item.TargetUserId,
                TargetDepartmentId = item.TargetDepartmentId,
                TemplateText = NormalizeNullable(item.TemplateText),
                RouteType = item.RouteType,
                Order = item.Order,
                CreatedBy = by
            });
        }
    }

    /// <summary>
    /// PresetId points at a different store depending on the action type. For example, ApprovalFlow
    /// looks in approval flow presets and Template looks in content templates. Other types, a
    /// missing id or a preset that is not found all give null.
    /// </summary>
    private async Task<string?> ResolvePresetNameAsync(AutomationActionType actionType, Guid? presetId)
    {
        if (!presetId.HasValue)
            return null;

        return actionType switch
        {
            AutomationActionType.ApprovalFlow => (await _uow.ApprovalFlowPresets.GetByIdAsync(presetId.Value))?.Name,
            AutomationActionType.Distribution => (await _uow.DistributionPlanPresets.GetByIdAsync(presetId.Value))?.Name,
            AutomationActionType.DocumentCompose => (await _uow.DocumentComposePresets.GetByIdAsync(presetId.Value))?.Name,
            AutomationActionType.Template => (await _uow.ContentTemplates.GetByIdAsync(presetId.Value))?.Name,
            _ => null
        };
    }

    /// <summary>
    /// Rejects both null and empty collections. Conditions are checked first, so input lacking both
    /// reports only the condition error.
    /// </summary>
    private static void ValidateDto(
        IEnumerable<AutomationConditionDto>? conditions,
        IEnumerable<AutomationActionDto>? actions)
    {
        if (conditions is null || !conditions.Any())
            throw new InvalidOperationException("En az bir koşul tanımlanmalıdır.");

        if (actions is null || !actions.Any())
            throw new InvalidOperationException("En az bir aksiyon tanımlanmalıdır.");
    }

    /// <summary>
    /// Personal is never upgraded. Only an unauthorized Institution request is downgraded, and
    /// every other value passes through unchanged.
    /// </summary>
    private static AutomationScope NormalizeScope(AutomationScope requestedScope, bool canEditInstitution)
    {
        if (requestedScope == AutomationScope.Institution && !canEditInstitution)
            return AutomationScope.Personal;

        return requestedScope;
    }

    /// <summary>
    /// Institution rules depend only on the edit flag, so any user with the flag passes. Personal
    /// rules need an exact owner match, so even institution editors cannot reach another user's
    /// personal rule.
    /// </summary>
    private static bool CanAccessRule(AutomationRule rule, Guid currentUserId, bool canEditInstitution)
    {
        return rule.Scope == AutomationScope.Institution
            ? canEditInstitution
            : rule.OwnerUserId == currentUserId;
    }

    /// <summary>
    /// Whitespace-only or null input gives null. Otherwise the trimmed text is returned, for
    /// example " note " becomes "note".
    /// </summary>
    private static string? NormalizeNullable(string? value)
        => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
}
