/*
 * Form field types numbered 1 to 19; LongText, SingleChoice, RadioGroup and Boolean are aliases of
 * MultilineText, Select, Radio and Checkbox.
 */
namespace Ebys.Domain.Enums;

public enum FormFieldType
{
    Text = 1,
    MultilineText = 2,
    Number = 3,
    Date = 4,
    Select = 5,
    Checkbox = 6,
    Currency = 7,
    DateTime = 8,
    Radio = 9,
    MultiSelect = 10,
    Person = 11,
    User = 12,
    Department = 13,
    Document = 14,
    Image = 15,
    QrCode = 16,
    Signature = 17,
    AttachmentList = 18,
    RepeatingTable = 19,
    LongText = MultilineText,
    SingleChoice = Select,
    RadioGroup = Radio,
    Boolean = Checkbox
}
