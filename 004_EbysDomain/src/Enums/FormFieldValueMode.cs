/*
 * Value modes 1 to 4; AutoWithOptionalOverride equals DataSource, while SystemValue and
 * AutoReadOnly equal System.
 */
namespace Ebys.Domain.Enums;

public enum FormFieldValueMode
{
    UserInput = 1,
    DataSource = 2,
    System = 3,
    Calculated = 4,
    Manual = UserInput,
    SystemValue = System,
    AutoReadOnly = System,
    AutoWithOptionalOverride = DataSource
}
