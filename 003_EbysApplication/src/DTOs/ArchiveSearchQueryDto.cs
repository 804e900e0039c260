using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Every filter is optional; Metadata matches field keys to a value contained in the stored value.
/// </summary>
public sealed record ArchiveSearchQueryDto
{
    public string? Query { get; init; }
    public Guid? DepartmentId { get; init; }
    public Guid? FolderGroupId { get; init; }
    public Guid? FolderId { get; init; }
    public Guid? DocumentTypeId { get; init; }
    public ArchiveDocumentStatus? Status { get; init; }
    public DateTime? DateFrom { get; init; }
    public DateTime? DateTo { get; init; }
    public IReadOnlyDictionary<string, string>? Metadata { get; init; }
    public int Page { get; init; } = 1;
    public int PageSize { get; init; } = 20;
}
