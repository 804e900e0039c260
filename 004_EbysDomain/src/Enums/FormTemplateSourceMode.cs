/*
 * Template source modes; VisualLayout is an alias of Designer (2).
 */
namespace Ebys.Domain.Enums;

public enum FormTemplateSourceMode
{
    LegacyDocx = 1,
    Designer = 2,
    VisualLayout = Designer
}
