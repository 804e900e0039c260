using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Every filter is optional; Query matches document number or subject.
/// </summary>
public sealed record DocumentRegisterQueryDto
{
    public string? Query { get; init; }
    public DocumentType? DocumentType { get; init; }
    public DocumentStatus? Status { get; init; }
    public DocumentPriority? Priority { get; init; }
    public Guid? DepartmentId { get; init; }
    public DateTime? DateFrom { get; init; }
    public DateTime? DateTo { get; init; }
}
