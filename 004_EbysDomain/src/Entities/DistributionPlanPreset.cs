/*
 * Named list of distribution entries owned by one user. It stays active unless IsActive is
 * cleared, and each item keeps its own order value.
 */
namespace Ebys.Domain.Entities;

public class DistributionPlanPreset : BaseEntity
{
    public Guid UserId { get; set; }
    public string Name { get; set; } = string.Empty;
    public bool IsActive { get; set; } = true;

    // Navigation
    public User User { get; set; } = null!;
    public ICollection<DistributionPlanPresetItem> Items { get; set; } = new List<DistributionPlanPresetItem>();
}
