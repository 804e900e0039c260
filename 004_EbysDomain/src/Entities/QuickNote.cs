/*
 * Stores a user's dashboard note with a color, pin and archive flags, an optional date, time and
 * reminder, and a scope with an optional department.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>Dashboard'da kullanıcıya özel açık/koyu zeminli notlar.</summary>
public class QuickNote : BaseEntity
{
	public string Title { get; set; } = string.Empty;
	public string Content { get; set; } = string.Empty;
	public string Color { get; set; } = "#FFF3CD";
	public bool IsPinned { get; set; }
	public bool IsArchived { get; set; }
	public DateTime? NoteDate { get; set; }
	public TimeSpan? NoteTime { get; set; }
	public DateTime? ReminderAt { get; set; }
	/// <summary>
	/// Scope defaults to Personal, and DepartmentId is optional; nothing in this class requires a
	/// department for other scopes.
	/// </summary>
	public ScheduleScopeType Scope { get; set; } = ScheduleScopeType.Personal;
	public Guid OwnerUserId { get; set; }
	public Guid? DepartmentId { get; set; }

	public User OwnerUser { get; set; } = null!;
	public Department? Department { get; set; }
}
