/*
 * Template kinds 1 to 3; Editable and BlockLayout both equal FormAndDocument.
 */
namespace Ebys.Domain.Enums;

public enum FormTemplateKind
{
    FormOnly = 1,
    DocumentOnly = 2,
    FormAndDocument = 3,
    Editable = FormAndDocument,
    BlockLayout = FormAndDocument
}
