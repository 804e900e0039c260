/*
 * Archive records that add extra data to folders and documents. Access grants, favorites and
 * recent items name their target by a resource-type enum plus a bare Guid, with no navigation
 * property. The two tag classes each link one tag to one document or one folder, and relations
 * join two archive documents under a relation type.
 */
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities.Archive;

public class ArchiveAccessGrant : BaseEntity
{
    public ArchiveResourceType ResourceType { get; set; }
    public Guid ResourceId { get; set; }
    public ArchivePrincipalType PrincipalType { get; set; }
    public Guid PrincipalId { get; set; }
    public ArchivePermission Permissions { get; set; }
    public bool IncludeSubDepartments { get; set; }
}

public class ArchiveDocumentTag : BaseEntity
{
    public Guid ArchiveDocumentId { get; set; }
    public Guid TagId { get; set; }
    public ArchiveDocument? ArchiveDocument { get; set; }
    public ArchiveTag? Tag { get; set; }
}

public class ArchiveFolderTag : BaseEntity
{
    public Guid FolderId { get; set; }
    public Guid TagId { get; set; }
    public ArchiveFolder? Folder { get; set; }
    public ArchiveTag? Tag { get; set; }
}

public class ArchiveFavorite : BaseEntity
{
    public Guid UserId { get; set; }
    public ArchiveFavoriteResourceType ResourceType { get; set; }
    public Guid ResourceId { get; set; }
}

public class ArchiveRecentItem : BaseEntity
{
    public Guid UserId { get; set; }
    public ArchiveRecentResourceType ResourceType { get; set; }
    public Guid ResourceId { get; set; }
    /// <summary>
    /// Set per instance to the UTC time of construction, so a new item carries a timestamp even if
    /// the caller never assigns one.
    /// </summary>
    public DateTime LastAccessedAtUtc { get; set; } = DateTime.UtcNow;
}

public class ArchiveRelation : BaseEntity
{
    public Guid SourceDocumentId { get; set; }
    public Guid TargetDocumentId { get; set; }
    public Guid RelationTypeId { get; set; }
    public ArchiveDocument? SourceDocument { get; set; }
    public ArchiveDocument? TargetDocument { get; set; }
    public ArchiveRelationType? RelationType { get; set; }
}
