/*
 * Records for the archive module: dashboard counts, departments, and folder groups that can nest
 * under a parent group.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public sealed record ArchiveDashboardDto(
    int FolderCount,
    int DocumentCount,
    int AddedThisMonth,
    int PendingOcrCount,
    int DispositionCandidateCount);

public sealed record ArchiveDefinitionDepartmentDto(
    Guid Id,
    string Name,
    string Code);

public sealed record ArchiveDefinitionFolderGroupDto(
    Guid Id,
    Guid DepartmentId,
    string DepartmentName,
    Guid? ParentFolderGroupId,
    string? ParentFolderGroupName,
    string Code,
    string Name,
    string? Description,
    string ETag,
    IReadOnlyList<Guid> FieldIds)
{
    /// <summary>
    /// Set only through an initializer; left out, it is an empty array rather than null.
    /// </summary>
    public IReadOnlyList<Guid> RequiredFieldIds { get; init; } = Array.Empty<Guid>();
}
