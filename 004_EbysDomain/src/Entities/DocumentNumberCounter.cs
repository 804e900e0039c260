/*
 * Counter holding a current integer value for a pair of year and prefix.
 */
namespace Ebys.Domain.Entities;

public class DocumentNumberCounter : BaseEntity
{
    public int Year { get; set; }
    public string Prefix { get; set; } = string.Empty;
    public int CurrentValue { get; set; }
}
