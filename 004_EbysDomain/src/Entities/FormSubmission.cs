/*
 * Captures one filling-in of a form template: the field values as a JSON object string that starts
 * as "{}", the rendered output, and a status that starts as Draft.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class FormSubmission : BaseEntity
{
    public Guid FormTemplateId { get; set; }
    public Guid? FormTemplateVersionId { get; set; }
    /// <summary>
    /// The template version, the resulting document and the submitter are all optional, so a
    /// submission can exist without any of them.
    /// </summary>
    public Guid? DocumentId { get; set; }
    public Guid? SubmittedByUserId { get; set; }
    public string FieldValuesJson { get; set; } = "{}";
    public string RenderedContent { get; set; } = string.Empty;
    public FormSubmissionStatus Status { get; set; } = FormSubmissionStatus.Draft;
    public DateTime? SubmittedAtUtc { get; set; }
    public DateTime? CompletedAtUtc { get; set; }

    public FormTemplate FormTemplate { get; set; } = null!;
    public FormTemplateVersion? FormTemplateVersion { get; set; }
    public Document? Document { get; set; }
    public User? SubmittedByUser { get; set; }
}
