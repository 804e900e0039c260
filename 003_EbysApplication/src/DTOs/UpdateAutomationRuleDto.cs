/*
 * Carries an edited automation rule: positional values identify and configure it, the description
 * may be null, and conditions and actions default to empty lists.
 */
namespace Ebys.Application.DTOs;
using Ebys.Domain.Enums;

public record UpdateAutomationRuleDto(Guid Id, AutomationScope Scope, string Name, AutomationTriggerType TriggerType, int Priority, bool StopProcessing, bool IsActive)
{
  public string? Description { get; init; }
  public List<AutomationConditionDto> Conditions { get; init; } = new();
  public List<AutomationActionDto> Actions { get; init; } = new();
}
