/*
 * Records carrying a workflow definition and its steps. Each step has an optional user with
 * display details, a signatory type and an order number.
 */
using System;
using System.Collections.Generic;
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs
{
    public record WorkflowDefinitionDto(Guid Id, string Name)
    {
        public string? Description { get; init; }
        public DocumentType? TargetDocumentType { get; init; }
        public bool IsShared { get; init; }
        public bool CanEdit { get; init; }
        public int VersionNo { get; init; }
        public DateTime CreatedDate { get; init; }
        
        /// <summary>
        /// Starts as an empty list, so a definition built without steps has an empty Steps rather
        /// than null.
        /// </summary>
        public List<WorkflowDefinitionStepDto> Steps { get; init; } = new();
    }

    public record WorkflowDefinitionStepDto(
        Guid Id, 
        Guid? UserId,
        string FullName,
        string? TitleName,
        string? DepartmentName,
        SignatoryType SignatoryType,
        int Order)
    {
        /// <summary>
        /// Is "UserAction" unless an object initializer sets another value.
        /// </summary>
        public string NodeType { get; init; } = "UserAction";
        public string? StepName { get; init; }
    }
}
