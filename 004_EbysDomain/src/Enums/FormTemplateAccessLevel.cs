/*
 * Form template access levels Use, Edit and Manage, numbered 1 to 3.
 */
namespace Ebys.Domain.Enums;

public enum FormTemplateAccessLevel
{
    Use = 1,
    Edit = 2,
    Manage = 3
}
