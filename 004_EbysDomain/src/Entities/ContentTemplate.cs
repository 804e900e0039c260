/*
 * Named HTML template owned by one user; a new template is active unless IsActive is cleared.
 */
namespace Ebys.Domain.Entities;

public class ContentTemplate : BaseEntity
{
    public Guid UserId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string HtmlContent { get; set; } = string.Empty;
    public bool IsActive { get; set; } = true;

    // Navigation
    public User User { get; set; } = null!;
}
