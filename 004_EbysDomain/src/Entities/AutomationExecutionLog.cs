using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Bir otomasyon kuralının bir evrağa/kullanıcıya uygulanması sonucu oluşan idempotency kaydı.
/// </summary>
public class AutomationExecutionLog : BaseEntity
{
    /// <summary>Uygulanan kuralın Id'si.</summary>
    public Guid AutomationRuleId { get; set; }

    /// <summary>Hangi tetikleyici türü bu kaydı üretti.</summary>
    public AutomationTriggerType TriggerType { get; set; }

    /// <summary>Evrak kaynaklı tetikleyicilerde set edilir; kullanıcı kaynaklı tetikleyicilerde null.</summary>
    public Guid? DocumentId { get; set; }

    /// <summary>Kullanıcı kaynaklı tetikleyicilerde set edilir; evrak kaynaklı tetikleyicilerde null.</summary>
    public Guid? TargetUserId { get; set; }

    /// <summary>Tetikleyiciye göre deterministik, kısa bir anahtar.</summary>
    public string ExecutionKey { get; set; } = string.Empty;

    /// <summary>Uygulama zamanı (UTC).</summary>
    public DateTime ExecutedAtUtc { get; set; } = DateTime.UtcNow;

    /// <summary>Aksiyon başarıyla uygulandı mı?</summary>
    public bool IsSuccess { get; set; }

    /// <summary>Başarısız olduysa kısa hata mesajı.</summary>
    public string? ErrorMessage { get; set; }

    // Navigation
    /// <summary>Hangi kural</summary>
    public AutomationRule? AutomationRule { get; set; }

    /// <summary>Hangi evrak (evrak kaynaklı tetikleyicilerde dolu)</summary>
    public Document? Document { get; set; }

    /// <summary>Hangi kullanıcı (kullanıcı kaynaklı tetikleyicilerde dolu)</summary>
    public User? TargetUser { get; set; }
}
