using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Bir otomasyon kuralının değerlendirmesi için tek bir koşul.
/// <see cref="Value"/>, <see cref="Field"/>'a göre yorumlanır.
/// </summary>
public class AutomationRuleCondition : BaseEntity
{
    /// <summary>Hangi kural adına bağlı olduğu</summary>
    public Guid AutomationRuleId { get; set; }
    /// <summary>Hangi alan üzerinden değerlendirileceği — Field'a göre Value'nun anlamı/operatörleri farklılaşır</summary>
    public AutomationConditionField Field { get; set; }
    /// <summary>Karşılaştırma operatörü</summary>
    public AutomationOperator Operator { get; set; }
    /// <summary>Karşılaştırılacak değer.</summary>
    public string Value { get; set; } = string.Empty;
    /// <summary>Koşulların sırası.</summary>
    public int Order { get; set; }

    // Navigation
    public AutomationRule? AutomationRule { get; set; }
}
