/*
 * Holds a reusable form template owned by one user: the stored template file, the defaults applied
 * to documents made from it, its purpose and category, and its active and version flags. Its
 * fields, submissions, versions and access grants hang off it as collections, and each collection
 * starts empty.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class FormTemplate : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public Guid OwnerUserId { get; set; }
    public string TemplateFilePath { get; set; } = string.Empty;
    public string TemplateOriginalFileName { get; set; } = string.Empty;
    public string? Description { get; set; }
    public DocumentType DefaultDocumentType { get; set; } = DocumentType.Internal;
    public Guid? DefaultLetterheadId { get; set; }
    public string? DefaultSubject { get; set; }
    public FormTemplatePurpose Purpose { get; set; }
    /// <summary>
    /// IsDefaultForPurpose is a plain flag. The entity does not limit it to one template per
    /// Purpose.
    /// </summary>
    public bool IsDefaultForPurpose { get; set; }
    public Guid? DefaultSdpCodeId { get; set; }
    public string? CategoryKey { get; set; }
    public bool IsActive { get; set; } = true;
    public bool IsSystemTemplate { get; set; }     // yonetici yayinlayip herkesin kullandigi sablon
    /// <summary>
    /// VersionNo starts at 1 here and on each FormTemplateVersion.
    /// </summary>
    public int VersionNo { get; set; } = 1;
    public FormTemplateKind TemplateKind { get; set; } = FormTemplateKind.FormAndDocument;

    public User OwnerUser { get; set; } = null!;
    public Letterhead? DefaultLetterhead { get; set; }
    public ICollection<FormTemplateField> Fields { get; set; } = new List<FormTemplateField>();
    public ICollection<FormSubmission> Submissions { get; set; } = new List<FormSubmission>();
    public ICollection<FormTemplateVersion> Versions { get; set; } = new List<FormTemplateVersion>();
    public ICollection<FormTemplateAccessGrant> AccessGrants { get; set; } = new List<FormTemplateAccessGrant>();
}
