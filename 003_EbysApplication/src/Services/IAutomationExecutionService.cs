/*
 * Evaluates automation for a context in two ways. One call fills draft defaults for the current
 * user, and the other runs a given trigger type and records performedBy.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IAutomationExecutionService
{
    Task<AutomationDraftDefaultsDto> EvaluateDraftDefaultsAsync(
        AutomationEvaluationContextDto context,
        Guid currentUserId);

    Task<AutomationExecutionResultDto> ExecuteTriggerAsync(
        AutomationTriggerType triggerType,
        AutomationEvaluationContextDto context,
        Guid currentUserId,
        string performedBy);
}
