/*
 * Gathers applied rule names and error messages, both starting as empty lists.
 */
namespace Ebys.Application.DTOs;

public record AutomationExecutionResultDto
{
  public List<string> AppliedRuleNames { get; init; } = new();
  public List<string> Errors { get; init; } = new();
}
