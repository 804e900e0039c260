/*
 * Carries workflow definition data into and out of the application: create and update requests
 * share one shape of name, optional settings and signatory steps, with update adding the target
 * Id. The export records describe a versioned definition and its steps.
 */
using Ebys.Domain.Enums;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System;

namespace Ebys.Application.DTOs;

public record CreateWorkflowDefinitionDto(
    string Name,
    List<CreateDocumentSignatoryDto> Steps)
{
    public string? Description { get; init; }
    public DocumentType? TargetDocumentType { get; init; }
    public bool IsShared { get; init; }
}

public record UpdateWorkflowDefinitionDto(
    Guid Id,
    string Name,
    List<CreateDocumentSignatoryDto> Steps)
{
    public string? Description { get; init; }
    public DocumentType? TargetDocumentType { get; init; }
    public bool IsShared { get; init; }
}

public record WorkflowDefinitionExportDto(string Name, int VersionNo)
{
    public string? Description { get; init; }
    public DocumentType? TargetDocumentType { get; init; }
    public bool IsShared { get; init; }
    public DateTime ExportedAtUtc { get; init; }
    /// <summary>
    /// Starts as an empty list, so an export built without steps serializes an empty array rather
    /// than null.
    /// </summary>
    public List<WorkflowDefinitionExportStepDto> Steps { get; init; } = new();
}

public record WorkflowDefinitionExportStepDto(
    Guid? UserId, 
    SignatoryType SignatoryType, 
    int Order)
{
    /// <summary>
    /// Defaults to "UserAction" whenever an initializer does not set it.
    /// </summary>
    public string NodeType { get; init; } = "UserAction";
    public string? StepName { get; init; }
    public string? FullName { get; init; }
    public string? TitleName { get; init; }
    public string? DepartmentName { get; init; }
}
