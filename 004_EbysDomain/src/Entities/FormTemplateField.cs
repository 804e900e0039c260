/*
 * Defines one input of a form template, tied to the template and optionally to one of its
 * versions. It holds the input's key, label, type, order and value settings. Validation,
 * formatting, visibility rules and alternate keys are stored as JSON strings.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class FormTemplateField : BaseEntity
{
    public Guid FormTemplateId { get; set; }
    public Guid? FormTemplateVersionId { get; set; }
    public string Key { get; set; } = string.Empty;
    public string Label { get; set; } = string.Empty;
    public FormFieldType FieldType { get; set; } = FormFieldType.Text;
    public bool IsRequired { get; set; }
    /// <summary>
    /// SortOrder starts at 1 here, unlike the zero default on DynamicSchemaField.
    /// </summary>
    public int SortOrder { get; set; } = 1;
    public string? PlaceholderText { get; set; }
    public string? HelpText { get; set; }
    public string? DefaultValue { get; set; }
    public FormFieldValueMode ValueMode { get; set; } = FormFieldValueMode.UserInput;
    public string? DataSourcePath { get; set; }
    public string? ValidationJson { get; set; }
    public string? FormattingJson { get; set; }
    public string? VisibilityConditionJson { get; set; }
    public string? LegacyAliasesJson { get; set; }

    public FormTemplate FormTemplate { get; set; } = null!;
    public FormTemplateVersion? FormTemplateVersion { get; set; }
    public ICollection<FormTemplateFieldOption> Options { get; set; } = new List<FormTemplateFieldOption>();
}
