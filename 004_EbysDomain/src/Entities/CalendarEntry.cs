using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Kişisel/birimsel/genel takvim kaydı.
/// Görünürlük, <see cref="Scope"/> + <see cref="OwnerUserId"/>/<see cref="DepartmentId"/> birleşiminden türetilir.
/// </summary>
public class CalendarEntry : BaseEntity
{
    /// <summary>Kişisel/Departman/Genel — görünürlük buradan türetilir.</summary>
    public ScheduleScopeType Scope { get; set; } = ScheduleScopeType.Personal;

    /// <summary>Serbest metin başlık.</summary>
    public string Title { get; set; } = string.Empty;

    /// <summary>Opsiyonel açıklama.</summary>
    public string? Description { get; set; }

    /// <summary>Kaydın tarihi.</summary>
    public DateTime EntryDate { get; set; }

    /// <summary>Opsiyonel saat.</summary>
    public TimeSpan? EntryTime { get; set; }

    /// <summary>Opsiyonel hatırlatma zamanı.</summary>
    public DateTime? ReminderAt { get; set; }

    /// <summary>Serbest renk değeri.</summary>
    public string? Color { get; set; }

    /// <summary>Kayıt tamamlandı mı?</summary>
    public bool IsCompleted { get; set; }

    /// <summary>Scope=Department ise kaydın ait olduğu departman.</summary>
    public Guid? DepartmentId { get; set; }

    /// <summary>Kaydı oluşturan/sahibi olan kullanıcı.</summary>
    public Guid OwnerUserId { get; set; }

    // Navigation
    /// <summary>Kaydı oluşturan/sahibi</summary>
    public User? OwnerUser { get; set; }
    /// <summary>Scope=Department ise hangi birim</summary>
    public Department? Department { get; set; }
}
