using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Preset içindeki tek bir onay akış satırı.
/// </summary>
public class ApprovalFlowPresetItem : BaseEntity
{
    /// <summary>Üst preset kaydının Id'si.</summary>
    public Guid ApprovalFlowPresetId { get; set; }

    /// <summary>Bu satırın temsil ettiği kullanıcı.</summary>
    public Guid UserId { get; set; }

    /// <summary>Satırın tipi.</summary>
    public SignatoryType SignatoryType { get; set; }

    /// <summary>Satırın sırası.</summary>
    public int Order { get; set; }

    // Navigation
    public ApprovalFlowPreset? ApprovalFlowPreset { get; set; }
    /// <summary>
    /// Order ranks rows within one preset; UserId here is the flow participant, not the preset
    /// owner.
    /// </summary>
    public User? User { get; set; }
}
