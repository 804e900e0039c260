/*
 * Named preset owned by one user. It holds a subject, an optional SdpCode link and ordered
 * distribution items, and it is active by default.
 */
namespace Ebys.Domain.Entities;

public class DocumentComposePreset : BaseEntity
{
    public Guid UserId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string Subject { get; set; } = string.Empty;
    public bool IsActive { get; set; } = true;

    // Navigation
    public User User { get; set; } = null!;
    public SdpCode? SdpCode { get; set; }
    /// <summary>
    /// Optional foreign key; a null value leaves the preset without an SdpCode.
    /// </summary>
    public Guid? SdpCodeId { get; set; }
    public ICollection<DocumentComposePresetDistributionItem> DistributionItems { get; set; } = new List<DocumentComposePresetDistributionItem>();
}
