/*
 * Principal kinds for form templates; Organization is an alias of Institution (1).
 */
namespace Ebys.Domain.Enums;

public enum FormTemplatePrincipalType
{
    Institution = 1,
    Department = 2,
    OrganizationPosition = 3,
    Role = 4,
    User = 5,
    Organization = Institution
}
