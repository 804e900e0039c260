/*
 * Declares the workflow definition operations, and each one takes a user id. They cover listing
 * with an optional document type filter, CRUD, building signatory DTOs, applying a definition to a
 * document, and export and import through WorkflowDefinitionExportDto.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IWorkflowDefinitionService
{
    Task<IReadOnlyList<WorkflowDefinitionDto>> GetAccessibleAsync(Guid userId, DocumentType? documentType = null);
    Task<WorkflowDefinitionDto> GetByIdAsync(Guid id, Guid userId);
    Task<WorkflowDefinitionDto> CreateAsync(CreateWorkflowDefinitionDto dto, Guid userId, string createdBy);
    Task<WorkflowDefinitionDto> UpdateAsync(UpdateWorkflowDefinitionDto dto, Guid userId, string updatedBy);
    Task DeleteAsync(Guid id, Guid userId, string deletedBy);
    /// <summary>
    /// Returns signatory creation DTOs for a definition, while ApplyToDocumentAsync takes a target
    /// document id and returns no value.
    /// </summary>
    Task<IReadOnlyList<CreateDocumentSignatoryDto>> BuildSignatoriesAsync(Guid id, Guid userId);
    Task ApplyToDocumentAsync(Guid workflowDefinitionId, Guid documentId, Guid userId, string updatedBy);
    Task<WorkflowDefinitionExportDto> ExportAsync(Guid id, Guid userId);
    Task<WorkflowDefinitionDto> ImportAsync(WorkflowDefinitionExportDto dto, Guid userId, string createdBy);
}
