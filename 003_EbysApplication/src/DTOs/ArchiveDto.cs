/*
 * Immutable records describe archive documents, breadcrumb entries, an explorer view pairing
 * subfolders with one page of documents, and input for creating or updating folder groups.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public sealed record ArchiveDocumentDto(
    Guid Id,
    Guid FolderId,
    Guid? DocumentTypeId,
    string? Number,
    string Title,
    DateTime? DocumentDate,
    ArchiveDocumentSourceType SourceType,
    ArchiveDocumentStatus Status,
    Guid? EbysDocumentId,
    StoredFileStatus? FileStatus,
    string ETag);

public sealed record ArchiveBreadcrumbDto(
    Guid Id,
    string Name,
    string ResourceType);

public sealed record ArchiveExplorerDto(
    IReadOnlyList<ArchiveBreadcrumbDto> Breadcrumbs,
    IReadOnlyList<ArchiveFolderDto> Folders,
    ArchivePageDto<ArchiveDocumentDto> Documents);

/// <summary>
/// Description, parent group and schema default to null, so callers may omit them.
/// </summary>
public sealed record CreateArchiveFolderGroupDto(
    Guid DepartmentId,
    string Code,
    string Name,
    string? Description = null,
    Guid? ParentFolderGroupId = null,
    Guid? DefaultMetadataSchemaId = null);

/// <summary>
/// Department and parent cannot be set here, and ETag is required, unlike the create record.
/// </summary>
public sealed record UpdateArchiveFolderGroupDto(
    string Code,
    string Name,
    string? Description,
    string ETag);
