/*
 * Grants one principal an access level on a template, defaulting to Use. The principal has a type
 * and an optional id.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class FormTemplateAccessGrant : BaseEntity
{
    public Guid FormTemplateId { get; set; }
    public FormTemplatePrincipalType PrincipalType { get; set; }
    public Guid? PrincipalId { get; set; }
    public FormTemplateAccessLevel AccessLevel { get; set; } = FormTemplateAccessLevel.Use;

    public FormTemplate FormTemplate { get; set; } = null!;
}
