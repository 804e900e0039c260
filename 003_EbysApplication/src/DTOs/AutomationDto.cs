/*
 * Immutable records carry automation rules between layers: AutomationRuleDto describes a saved
 * rule with its Id and owner, CreateAutomationRuleDto describes a new rule, and both hold lists of
 * AutomationActionDto.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record AutomationRuleDto(
    Guid Id,
    string Name,
    AutomationScope Scope,
    AutomationTriggerType TriggerType,
    int Priority,
    bool StopProcessing,
    bool IsActive)
{
    public string? Description { get; init; }
    public Guid? OwnerUserId { get; init; }
    public string? OwnerUserName { get; init; }
    /// <summary>
    /// Defaults to an empty list, so positional construction never leaves it null.
    /// </summary>
    public List<AutomationConditionDto> Conditions { get; init; } = [];
    public List<AutomationActionDto> Actions { get; init; } = [];
}

/// <summary>
/// Id is nullable, so an action without an Id can appear in a create request.
/// </summary>
public record AutomationActionDto(
    Guid? Id,
    AutomationActionType ActionType,
    Guid? PresetId,
    Guid? TargetUserId,
    Guid? TargetDepartmentId,
    string? TemplateText,
    DocumentRouteType? RouteType,
    int Order)
{
    /// <summary>
    /// The name fields sit outside the constructor and stay null unless an initializer sets them.
    /// </summary>
    public string? PresetName { get; init; }
    public string? TargetUserName { get; init; }
    public string? TargetDepartmentName { get; init; }
}

public record CreateAutomationRuleDto(
    AutomationScope Scope,
    string Name,
    AutomationTriggerType TriggerType,
    int Priority,
    bool StopProcessing,
    bool IsActive)
{
    public string? Description { get; init; }
    public List<AutomationConditionDto> Conditions { get; init; } = [];
    public List<AutomationActionDto> Actions { get; init; } = [];
}
