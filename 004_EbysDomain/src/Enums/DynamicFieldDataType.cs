/*
 * Dynamic field data types numbered 0 to 15; SingleSelect is an alias of Select (8).
 */
namespace Ebys.Domain.Enums;

public enum DynamicFieldDataType
{
    Text = 0,
    LongText = 1,
    Integer = 2,
    Decimal = 3,
    Currency = 4,
    Date = 5,
    DateTime = 6,
    Boolean = 7,
    Select = 8,
    MultiSelect = 9,
    User = 10,
    Department = 11,
    Institution = 12,
    Email = 13,
    Phone = 14,
    Url = 15,
    SingleSelect = Select
}
