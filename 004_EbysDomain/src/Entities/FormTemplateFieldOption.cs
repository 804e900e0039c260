namespace Ebys.Domain.Entities;

public class FormTemplateFieldOption : BaseEntity
{
}
