/*
 * Declares the export of a workflow definition as a JSON string and the import of a string payload
 * into a WorkflowDefinitionDto.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IWorkflowTemplateExchangeService
{
    Task<string> ExportJsonAsync(Guid workflowDefinitionId, Guid userId);
    Task<WorkflowDefinitionDto> ImportJsonAsync(string payload, Guid userId, string createdBy);
}
