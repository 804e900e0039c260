/*
 * Records one version of a form template, which starts as a Draft from the LegacyDocx source. It
 * holds a layout JSON, an optional template file and content hash, the publish time and publisher,
 * and an optional workflow with a flag to start it automatically.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class FormTemplateVersion : BaseEntity
{
    public Guid FormTemplateId { get; set; }
    public int VersionNo { get; set; } = 1;
    public FormTemplateVersionStatus Status { get; set; } = FormTemplateVersionStatus.Draft;
    public FormTemplateSourceMode SourceMode { get; set; } = FormTemplateSourceMode.LegacyDocx;
    public int SchemaVersion { get; set; } = 1;
    /// <summary>
    /// A new version starts with an empty layout: schema version 1 and no blocks. This matches the
    /// default SchemaVersion of 1.
    /// </summary>
    public string LayoutJson { get; set; } = "{\"schemaVersion\":1,\"blocks\":[]}";
    public string? TemplateFilePath { get; set; }
    public string? TemplateOriginalFileName { get; set; }
    public string? ContentHash { get; set; }
    public DateTime? PublishedAtUtc { get; set; }
    public Guid? PublishedByUserId { get; set; }
    public Guid? WorkflowDefinitionId { get; set; }
    public bool AutoStartWorkflow { get; set; }

    public FormTemplate FormTemplate { get; set; } = null!;
    public User? PublishedByUser { get; set; }
    public WorkflowDefinition? WorkflowDefinition { get; set; }
    public ICollection<FormTemplateField> Fields { get; set; } = new List<FormTemplateField>();
    public ICollection<FormSubmission> Submissions { get; set; } = new List<FormSubmission>();
}
