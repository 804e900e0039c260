/*
 * One recipient entry on a document's distribution list. It points at a department, a user or an
 * external recipient, with display text and a position.
 */
namespace Ebys.Domain.Entities;

using Ebys.Domain.Enums;

public class DocumentDistribution : BaseEntity
{
    public Guid DocumentId { get; set; }
    public DistributionType DistributionType { get; set; }
    public Guid? DepartmentId { get; set; }
    public Guid? UserId { get; set; }
    public Guid? ExternalRecipientId { get; set; }
    public string DisplayText { get; set; } = string.Empty;
    /// <summary>
    /// Order defaults to 1 here, while the preset distribution items default to 0.
    /// </summary>
    public int Order { get; set; } = 1;

    // Navigation
    public Document Document { get; set; } = null!;
    public Department? Department { get; set; }
    public User? User { get; set; }
    public ExternalRecipient? ExternalRecipient { get; set; }
}
