namespace Ebys.Domain.Entities;

/// <summary>
/// One choice of a choice field.
/// </summary>
public class FormTemplateFieldOption : BaseEntity
{
    public Guid FormTemplateFieldId { get; set; }

    public FormTemplateField FormTemplateField { get; set; } = null!;
}
