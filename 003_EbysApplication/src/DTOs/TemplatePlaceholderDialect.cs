/*
 * Bit flags that combine placeholder syntaxes. DocxLegacy is 1|2|4 = 7 and leaves out SingleBrace.
 * All is 1|2|4|8 = 15.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

[Flags]
public enum TemplatePlaceholderDialect
{
    None = 0,
    DoubleBrace = 1,
    ParenthesizedBrace = 2,
    Bracket = 4,
    SingleBrace = 8,
    DocxLegacy = DoubleBrace | ParenthesizedBrace | Bracket,
    All = DoubleBrace | ParenthesizedBrace | Bracket | SingleBrace
}
