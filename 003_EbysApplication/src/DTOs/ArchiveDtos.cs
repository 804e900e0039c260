/*
 * Immutable request records carry the inputs for creating, updating, moving and linking archive
 * folders and documents, and the update and move requests also carry an ETag string alongside the
 * new values.
 */
namespace Ebys.Application.DTOs;

using Ebys.Domain.Enums;

public sealed record CreateArchiveFolderDto(
    Guid FolderGroupId,
    Guid? ParentFolderId,
    string Code,
    string Name,
    string? Description = null);

public sealed record UpdateArchiveFolderDto(
    string? Code,
    string Name,
    string? Description,
    string ETag);

public sealed record MoveArchiveFolderDto(
    Guid? ParentFolderId,
    string ETag);

public sealed record CreateArchiveDocumentDto(
    Guid FolderId,
    Guid? DocumentTypeId,
    string? Number,
    string Title,
    DateTime? DocumentDate,
    Guid? SecurityClassificationId = null,
    Guid? RetentionPolicyId = null)
{
    /// <summary>
    /// Outside the positional parameters, so it is set only through an object initializer and stays
    /// New when none is given.
    /// </summary>
    public ArchiveDocumentSourceType SourceType { get; init; } = ArchiveDocumentSourceType.New;
}

public sealed record LinkEbysArchiveDocumentDto(
    Guid FolderId,
    Guid EbysDocumentId,
    Guid? DocumentTypeId = null,
    Guid? SecurityClassificationId = null);

public sealed record MoveArchiveDocumentDto(
    Guid FolderId,
    string ETag);
