/*
 * One distribution entry inside a compose preset, targeting a department or a user, with display
 * text and a sort position.
 */
namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

public class DocumentComposePresetDistributionItem : BaseEntity
{
    public Guid DocumentComposePresetId { get; set; }
    public DistributionType DistributionType { get; set; }
    /// <summary>
    /// Both targets are nullable. DistributionType decides which is meant, and this class does not
    /// enforce it.
    /// </summary>
    public Guid? DepartmentId { get; set; }
    public Guid? UserId { get; set; }
    public string DisplayText { get; set; } = string.Empty;
    public int Order { get; set; }

    // Navigation
    public DocumentComposePreset DocumentComposePreset { get; set; } = null!;
    public Department? Department { get; set; }
    public User? User { get; set; }
}
