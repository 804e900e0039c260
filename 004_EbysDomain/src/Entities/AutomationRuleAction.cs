using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Bir otomasyon kuralının tek bir aksiyonu.
/// <see cref="ActionType"/>'a göre dolu kalan alanlar değişir; tüm hepsi
/// opsiyonel ayrı kolonlarda tutulur.
/// </summary>
public class AutomationRuleAction : BaseEntity
{
    /// <summary>Hangi kural adına bağlı olduğu</summary>
    public Guid AutomationRuleId { get; set; }
    /// <summary>Hangi aksiyon türü uygulanacak.</summary>
    public AutomationActionType ActionType { get; set; }
    /// <summary>Aksiyonun hedef kullanıcısı.</summary>
    public Guid? TargetUserId { get; set; }
    /// <summary>Aksiyonda kullanılacak opsiyonel preset.</summary>
    public Guid? PresetId { get; set; }
    /// <summary>Aksiyonun hedef departmanı.</summary>
    public Guid? TargetDepartmentId { get; set; }
    /// <summary>Aksiyonda kullanılacak şablon metni.</summary>
    public string? TemplateText { get; set; }
    /// <summary>Aksiyonda kullanılacak yönlendirme tipi.</summary>
    public DocumentRouteType? RouteType { get; set; }
    /// <summary>Aksiyonların sırası.</summary>
    public int Order { get; set; }

    // Navigation
    /// <summary>Bu aksiyonun dahil olduğu kural</summary>
    public AutomationRule? AutomationRule { get; set; }
    /// <summary>Hedef kullanıcı</summary>
    public User? TargetUser { get; set; }
    /// <summary>Hedef departman</summary>
    public Department? TargetDepartment { get; set; }
}
