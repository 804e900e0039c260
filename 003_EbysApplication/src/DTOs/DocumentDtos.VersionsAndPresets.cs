using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// Belge versiyonu listeleme yanıtı.
/// </summary>
public record DocumentVersionDto(
    Guid Id,
    Guid DocumentId,
    int VersionNo,
    string Content,
    string? ChangeNote,
    DateTime CreatedDate)
{
    /// <summary>Yapılandırılmış versiyon anlık görüntüsü.</summary>
    public DocumentVersionSnapshotDto? Snapshot { get; init; }

    /// <summary>Üst veri anlık görüntüsünün JSON temsili.</summary>
    public string? MetadataSnapshotJson { get; init; }

    /// <summary>
    /// Set by the producer of this DTO; nothing here ties it to whether Snapshot or
    /// MetadataSnapshotJson is null, so a client should read this flag rather than infer
    /// completeness from them.
    /// </summary>
    public bool IsSnapshotComplete { get; init; }
}

/// <summary>Belge oluşturma presetindeki Dağıtım tablosu satırı.</summary>
public record PresetDistributionItemDto(
    Guid? DepartmentId,
    Guid? UserId,
    string DisplayText,
    DistributionType DistributionType,
    int Order);

/// <summary>Belge oluşturma presetindeki Onay Akışı satırı.</summary>
public record ApprovalFlowPresetItemDto(
    Guid UserId,
    string FullName,
    string? TitleName,
    string? DepartmentName,
    SignatoryType SignatoryType,
    int Order);

/// <summary>
/// Belge Oluştur/Revize için tekrar kullanılabilir giriş ön ayarı.
/// </summary>
public record DocumentComposePresetDto(
    Guid Id,
    string Name,
    string? Subject)
{
    /// <summary>
    /// Paired with SdpCodeDisplay; both are optional and set independently.
    /// </summary>
    public Guid? SdpCodeId { get; init; }
    public string? SdpCodeDisplay { get; init; }

    /// <summary>
    /// Defaults to an empty list, so a preset without rows serializes as an empty array rather than
    /// null; row order comes from each item's Order value.
    /// </summary>
    public List<PresetDistributionItemDto> DistributionItems { get; init; } = [];
}

public record CreateDocumentComposePresetDto(
    string Name,
    string? Subject,
    Guid? SdpCodeId,
    List<PresetDistributionItemDto> DistributionItems);
