namespace Ebys.Domain.Entities;

/// <summary>
/// Standart Dosya Planı code; shown as "Code - Name" and used in official document numbers.
/// </summary>
public class SdpCode : BaseEntity
{
    public string Code { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
}
