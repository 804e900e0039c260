namespace Ebys.Domain.Enums;

/// <summary>
/// Priority rises with the number, from Normal at 1 to CokAcil at 3.
/// </summary>
public enum DocumentPriority
{
    Normal = 1,      // Normal
    Acil = 2,        // Acil
    CokAcil = 3      // Çok Acil
}
