using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Ek görev atama isteği.
/// </summary>
/// <param name="UserId">Görev verilen kullanıcı</param>
/// <param name="OrganizationPositionId">Verilen görev</param>
/// <param name="StartAtUtc">Başlangıç tarihi UTC</param>
/// <param name="EndAtUtc">Bitiş tarihi UTC — null ise süresiz</param>
/// <param name="Reason">Gerekçe — zorunlu</param>
public record CreateAdditionalPositionDto(
    Guid UserId,
    Guid OrganizationPositionId,
    DateTime StartAtUtc,
    DateTime? EndAtUtc,
    string Reason)
{
    /// <summary>Görev açıklaması — null ise düzenleme intent'i gönderilmedi.</summary>
    public string? Description { get; init; }

    /// <summary>Atanan roller — rol referansı, kopya değil.</summary>
    public List<Guid> RoleIds { get; init; } = new();

    /// <summary>SDP erişim modu.</summary>
    public PositionResourceAccessMode SdpAccessMode { get; init; }

    /// <summary>SDP kod ID'leri — mode All ise boş.</summary>
    public List<Guid> SdpCodeIds { get; init; } = new();

    /// <summary>Antet erişim modu.</summary>
    public PositionResourceAccessMode LetterheadAccessMode { get; init; }

    /// <summary>Antet ID'leri — mode All ise boş.</summary>
    public List<Guid> LetterheadIds { get; init; } = new();

    /// <summary>Arşiv konumu erişim modu.</summary>
    public PositionResourceAccessMode ArchiveAccessMode { get; init; }

    /// <summary>Arşiv konum ID'leri — mode All ise boş.</summary>
    public List<Guid> ArchiveLocationIds { get; init; } = new();

    /// <summary>
    /// True ise Draft olarak kaydedilir, dairede aktif görevlerde gözükmez.
    /// Önceki Draft kaydı varsa üzerine yazılır.
    /// </summary>
    public bool SaveAsDraft { get; init; }
}
