using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Bir "KOŞUL -> AKSIYON" kuralı. Koşullar <see cref="AutomationRuleCondition"/>,
/// aksiyonlar <see cref="AutomationRuleAction"/> üzerinde tutulur; bu tablo sadece
/// kuralın kendisini ve tetikleyici parametrelerini tutar.
/// </summary>
public class AutomationRule : BaseEntity
{
    /// <summary>Kuralın adı</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>null → Organizasyon seviyesi kural (ownerless); değilse Kişisel seviyesi kural</summary>
    public Guid? OwnerUserId { get; set; }

    /// <summary>Kuralın hangi varlığa göre yönetildiği (uygulama seviyesi/sahiplik) — OwnerUserId ile tutarlı tutulmalı</summary>
    public AutomationScope Scope { get; set; }

    /// <summary>Açıklama</summary>
    public string? Description { get; set; }

    /// <summary>Değerlendirmenin tetiklendiği olay/zaman</summary>
    public AutomationTriggerType TriggerType { get; set; }

    /// <summary>Öncelik.</summary>
    public int Priority { get; set; }

    /// <summary>Bu kural matched olduğunda aynı tetikleyicideki diğer kurallar değerlendirilmeden durur</summary>
    public bool StopProcessing { get; set; }

    /// <summary>Kural aktif mi?</summary>
    public bool IsActive { get; set; } = true;

    // Navigation
    /// <summary>Kuralın sahibi kullanıcı (Org kuralı için null — bkz. <see cref="OwnerUserId"/>)</summary>
    public User? OwnerUser { get; set; }
    /// <summary>Kuralın koşulları</summary>
    public ICollection<AutomationRuleCondition> Conditions { get; set; } = new List<AutomationRuleCondition>();
    /// <summary>Kuralın aksiyonları</summary>
    public ICollection<AutomationRuleAction> Actions { get; set; } = new List<AutomationRuleAction>();
    /// <summary>Bu kuralın uygulama kayıtları</summary>
    public ICollection<AutomationExecutionLog> ExecutionLogs { get; set; } = new List<AutomationExecutionLog>();
}
