/*
 * Stores one keyed setting value as text, with a category, an encrypted flag, and who last changed
 * it and when.
 */
namespace Ebys.Domain.Entities;

public class SystemSetting : BaseEntity
{
	public string Key { get; set; } = string.Empty;
	public string Value { get; set; } = string.Empty;
	public string? Description { get; set; }
	public SettingCategory Category { get; set; }
	public bool IsEncrypted { get; set; }
	public DateTime? LastModifiedDate { get; set; }
	public Guid? LastModifiedByUserId { get; set; }

	public User? LastModifiedByUser { get; set; }
}
