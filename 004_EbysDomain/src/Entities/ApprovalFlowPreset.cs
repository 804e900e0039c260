namespace Ebys.Domain.Entities;

/// <summary>
/// Kullanıcının şablon olarak kaydedip tekrar kullanabileceği onay akış şablonu (preset).
/// Başlık alanları (Ünvan, Tarih, Evrak Konusu, Kategori, Üst Yazı Notu) preset'e dâhil edilmez;
/// kullanıcı her yeni evrağı için bunları her seferinde yeniden girer.
/// </summary>
public class ApprovalFlowPreset : BaseEntity
{
    /// <summary>Preset'e atanan isim (örn. "standart akış", "şef akış").</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Preset'in sahibi — tüm preset'ler kullanıcı bazlıdır.</summary>
    public Guid UserId { get; set; }

    /// <summary>Preset aktif mi?</summary>
    public bool IsActive { get; set; } = true;

    /// <summary>İmzalayan / paraf eden / havale eden satırları (sırayla).</summary>
    public ICollection<ApprovalFlowPresetItem> Items { get; set; } = new List<ApprovalFlowPresetItem>();

    // Navigation
    public User? User { get; set; }
}
