/*
 * Converts workflow definitions to and from indented JSON text, with the injected definition
 * service doing the real export and import. Export serializes the DTO that service returns. Import
 * rejects blank text, reports unparsable JSON as InvalidOperationException and passes the parsed
 * DTO on.
 */
using System.Text.Json;
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public class WorkflowTemplateExchangeService : IWorkflowTemplateExchangeService
{
    /// <summary>
    /// Web defaults use camelCase names and read case-insensitively; sharing one instance for both
    /// directions keeps exported text importable.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web)
    {
        WriteIndented = true
    };

    private readonly IWorkflowDefinitionService _workflowDefinitionService;

    public WorkflowTemplateExchangeService(IWorkflowDefinitionService workflowDefinitionService)
    {
        _workflowDefinitionService = workflowDefinitionService;
    }

    public async Task<string> ExportJsonAsync(Guid workflowDefinitionId, Guid userId)
    {
        var exportDto = await _workflowDefinitionService.ExportAsync(workflowDefinitionId, userId);
        return JsonSerializer.Serialize(exportDto, JsonOptions);
    }

    public async Task<WorkflowDefinitionDto> ImportJsonAsync(string payload, Guid userId, string createdBy)
    {
        if (string.IsNullOrWhiteSpace(payload))
            throw new InvalidOperationException("İçe aktarılacak JSON içeriği boş olamaz.");

        WorkflowDefinitionExportDto? exportDto;

        try
        {
            // A payload that is only the literal null parses without error to null, which the
            // check below catches.
            exportDto = JsonSerializer.Deserialize<WorkflowDefinitionExportDto>(payload, JsonOptions);
        }
        catch (JsonException ex)
        {
            // The JsonException stays as the inner exception.
            throw new InvalidOperationException("İş akışı JSON dosyası çözümlenemedi.", ex);
        }

        if (exportDto is null)
            throw new InvalidOperationException("İş akışı JSON dosyası çözümlenemedi.");

        return await _workflowDefinitionService.ImportAsync(exportDto, userId, createdBy);
    }
}
