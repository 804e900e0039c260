namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

public class DistributionPlanPresetItem : BaseEntity
{
    public Guid DistributionPlanPresetId { get; set; }
    public DistributionType DistributionType { get; set; }
    /// <summary>
    /// Department and user are both optional here. Which one applies is left to DistributionType,
    /// and this class does not check it.
    /// </summary>
    public Guid? DepartmentId { get; set; }
    public Guid? UserId { get; set; }
    public string DisplayText { get; set; } = string.Empty;
    /// <summary>
    /// Sort position within the preset; it defaults to 0 and nothing here keeps values unique.
    /// </summary>
    public int Order { get; set; }

    // Navigation
    public DistributionPlanPreset DistributionPlanPreset { get; set; } = null!;
    public Department? Department { get; set; }
    public User? User { get; set; }
}
