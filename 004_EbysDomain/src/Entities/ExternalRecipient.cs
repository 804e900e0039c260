/*
 * Stores outside parties that documents can be addressed to, with their contact details and
 * ordered heading lines. Each heading line belongs to one recipient.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

public class ExternalRecipient : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// A new recipient starts as the KamuKurumu type and as active.
    /// </summary>
    public ExternalRecipientType RecipientType { get; set; } = ExternalRecipientType.KamuKurumu;
    public string? PhoneNumber { get; set; }
    public string? Address { get; set; }
    public string? KepAddress { get; set; }
    public string? Email { get; set; }
    public string? AuthorizedPersonName { get; set; }
    public bool IsActive { get; set; } = true;

    public ICollection<ExternalRecipientHeadingLine> HeadingLines { get; set; }
        = new List<ExternalRecipientHeadingLine>();
}

public class ExternalRecipientHeadingLine : BaseEntity
{
    public Guid ExternalRecipientId { get; set; }
    public string LineText { get; set; } = string.Empty;
    /// <summary>
    /// SortOrder sets the order of the heading lines within one recipient.
    /// </summary>
    public int SortOrder { get; set; }

    public ExternalRecipient ExternalRecipient { get; set; } = null!;
}
