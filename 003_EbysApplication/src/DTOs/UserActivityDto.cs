namespace Ebys.Application.DTOs;

/// <summary>
/// Activity of one user: documents created and workflow actions taken.
/// </summary>
public record UserActivityDto(
    Guid UserId,
    string FullName,
    string? DepartmentName,
    int CreatedDocumentCount,
    int WorkflowActionCount,
    DateTime? LastActivityAt);
