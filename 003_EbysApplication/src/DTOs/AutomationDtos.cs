/*
 * Carries automation rule data between a form and the application: one record holds a single
 * rule's submitted values, with conditions and actions kept as JSON text that defaults to an empty
 * array; the other bundles a rule with the institution and personal rule lists, two edit flags and
 * the option lists an editor draws from.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record AutomationRuleFormDto
{
    public Guid? Id { get; init; }
    public AutomationScope Scope { get; init; }
    public string Name { get; init; } = string.Empty;
    public string? Description { get; init; }
    public AutomationTriggerType TriggerType { get; init; }
    public int Priority { get; init; } = 100;
    public bool StopProcessing { get; init; } = true;
    public bool IsActive { get; init; } = true;
    public string ConditionsJson { get; init; } = "[]";
    public string ActionsJson { get; init; } = "[]";
}

public record AutomationRuleEditorViewModel
{
    /// <summary>
    /// Starts as null despite its non-nullable type, so whoever builds this model must set it.
    /// </summary>
    public AutomationRuleDto Rule { get; init; } = null!;
    public bool CanEditInstitution { get; init; }
    public bool CanEditPersonal { get; init; }
    public List<AutomationRuleDto> InstitutionRules { get; init; } = [];
    public List<AutomationRuleDto> PersonalRules { get; init; } = [];
    public List<UserSelectDto> UserOptions { get; init; } = [];
    public List<DepartmentDto> DepartmentOptions { get; init; } = [];
    public List<DocumentComposePresetDto> ComposePresets { get; init; } = [];
    public List<DistributionPlanPresetDto> DistributionPlanPresets { get; init; } = [];
    public List<ApprovalFlowPresetDto> ApprovalFlowPresets { get; init; } = [];
    public List<ContentTemplateDto> ContentTemplates { get; init; } = [];
}
