/*
 * Models a user's assignment to an organization position, along with its per-assignment
 * permissions and status history. UserPosition holds the assignment's type, status, dates,
 * approval document and three access modes. The small link classes attach roles, SDP codes,
 * letterheads and archive locations to one assignment through its id. UserPositionStatusHistory
 * records each status change with the actor, the position context and a related document or
 * workflow action.
 */
using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Kullanıcı-pozisyon yıllık atama kapsamı. UserId tüm atama geçmişini
/// kapsar; servis katmanı yalnızca tek bir Approved/Active kaydını varsayar.
/// </summary>
public class UserPosition : BaseEntity
{
	public Guid UserId { get; set; }
	public Guid OrganizationPositionId { get; set; }
	public UserPositionAssignmentType AssignmentType { get; set; }
	/// <summary>
	/// New assignments start as Draft.
	/// </summary>
	public UserPositionStatus Status { get; set; } = UserPositionStatus.Draft;
	public bool IsPrimary { get; set; }
	public DateTime StartAtUtc { get; set; }
	public DateTime? EndAtUtc { get; set; }
	public string? Description { get; set; }
	public string Reason { get; set; } = string.Empty;
	public Guid? ApprovalDocumentId { get; set; }
	public DateTime? ApprovalCompletedAtUtc { get; set; }
	public DateTime? ActivatedAtUtc { get; set; }
	public DateTime? EndedAtUtc { get; set; }
	/// <summary>
	/// Each of the three access modes has a matching link collection below (SdpCodes, Letterheads,
	/// ArchiveLocations); this entity does not itself check that a mode and its list agree.
	/// </summary>
	public PositionResourceAccessMode SdpAccessMode { get; set; }
	public PositionResourceAccessMode LetterheadAccessMode { get; set; }
	public PositionResourceAccessMode ArchiveAccessMode { get; set; }
	/// <summary>
	/// AuthorizationVersion starts at 1 for a new object, and nothing in this class changes it.
	/// </summary>
	public long AuthorizationVersion { get; set; } = 1;
	/// <summary>
	/// SubmissionKey gets a fresh random Guid each time an instance is constructed, so new
	/// assignments start with distinct keys without the caller supplying one.
	/// </summary>
	public Guid SubmissionKey { get; set; } = Guid.NewGuid();
	public byte[] RowVersion { get; set; } = [];

	public User User { get; set; } = null!;
	public OrganizationPosition OrganizationPosition { get; set; } = null!;
	public Document? ApprovalDocument { get; set; }
	public ICollection<UserPositionRole> Roles { get; set; } = [];
	public ICollection<UserPositionSdpCode> SdpCodes { get; set; } = [];
	public ICollection<UserPositionLetterhead> Letterheads { get; set; } = [];
	public ICollection<UserPositionArchiveLocation> ArchiveLocations { get; set; } = [];
	public ICollection<UserPositionStatusHistory> StatusHistory { get; set; } = [];
}

public class UserPositionSdpCode : BaseEntity
{
	public Guid UserPositionId { get; set; }
	public Guid SdpCodeId { get; set; }

	public UserPosition UserPosition { get; set; } = null!;
	public SdpCode SdpCode { get; set; } = null!;
}

public class UserPositionLetterhead : BaseEntity
{
	public Guid UserPositionId { get; set; }
	public Guid LetterheadId { get; set; }

	public UserPosition UserPosition { get; set; } = null!;
	public Letterhead Letterhead { get; set; } = null!;
}

public class UserPositionArchiveLocation : BaseEntity
{
	public Guid UserPositionId { get; set; }
	public Guid ArchiveLocationId { get; set; }

	public UserPosition UserPosition { get; set; } = null!;
	public ArchiveLocation ArchiveLocation { get; set; } = null!;
}

public class UserPositionRole : BaseEntity
{
	public Guid UserPositionId { get; set; }
	public Guid RoleId { get; set; }

	public UserPosition UserPosition { get; set; } = null!;
	public Role Role { get; set; } = null!;
}

public class UserPositionStatusHistory : BaseEntity
{
	public Guid UserPositionId { get; set; }
	/// <summary>
	/// FromStatus is nullable, so a history row can record a ToStatus with no prior status.
	/// </summary>
	public UserPositionStatus? FromStatus { get; set; }
	public UserPositionStatus ToStatus { get; set; }
	public string? Reason { get; set; }
	public Guid? RelatedDocumentId { get; set; }
	public Guid? RelatedWorkflowActionId { get; set; }
	public Guid? PerformedByUserId { get; set; }
	public Guid? PerformedInUserPositionId { get; set; }
	/// <summary>
	/// OccurredAtUtc defaults to the UTC time at construction, not at save time.
	/// </summary>
	public DateTime OccurredAtUtc { get; set; } = DateTime.UtcNow;

	// İşlem anındaki pozisyon özellikleri sonradan değişse de değişmez.
	public string? ActorFullNameSnapshot { get; set; }
	public string? PositionSnapshot { get; set; }
	public string? TitleSnapshot { get; set; }
	public string? DepartmentSnapshot { get; set; }

	public UserPosition UserPosition { get; set; } = null!;
	public Document? RelatedDocument { get; set; }
	public User? PerformedByUser { get; set; }
}
