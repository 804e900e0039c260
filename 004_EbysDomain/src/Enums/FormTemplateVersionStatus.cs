/*
 * Form template version states: Draft, Published or Archived, numbered 1 to 3.
 */
namespace Ebys.Domain.Enums;

public enum FormTemplateVersionStatus
{
    Draft = 1,
    Published = 2,
    Archived = 3
}
