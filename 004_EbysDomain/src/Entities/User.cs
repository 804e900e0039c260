/*
 * Holds a user's personal data, organizational placement, active flag and many navigation
 * collections. It also provides derived name properties and a static helper that picks the
 * position text shown with a signature. ManagerId and Manager point at another User, so users can
 * form a hierarchy. The derived properties are computed on each read from FirstName, LastName and
 * NamePrefix.
 */
namespace Ebys.Domain.Entities;

/// <summary>
/// Sistem kullanıcısı. Rol ataması UserRole (many-to-many) üzerinden tutulur.
/// PHP: users
/// </summary>
public class User : BaseEntity
{
    // ── Kişisel bilgiler ─────────────────────────────────────────────────
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string Email { get; set; } = string.Empty;
    public string PasswordHash { get; set; } = string.Empty;
    public string? NamePrefix { get; set; }
    public string? PhoneNumber { get; set; }
    public string? NationalId { get; set; }

    public string? ProfilePhotoPath { get; set; }

    public DateTime? ProfilePhotoUpdatedAtUtc { get; set; }
    /// <summary>
    /// Reference of the user in an outside identity system; null when there is none.
    /// </summary>
    public string? IdentityReferenceId { get; set; }

    // ── Kurumsal görev bilgileri ─────────────────────────────────────────
    public Guid? TitleId { get; set; }
    public Guid? PositionId { get; set; }
    public Guid? DepartmentId { get; set; }
    public Guid? ManagerId { get; set; } // Kurum hiyerarşisindeki bir üst amirin ID'si (Self-Join)

    public Title? Title { get; set; } // Hitap/Ünvanın tüm detaylarına erişim
    public Position? Position { get; set; } // Görev/Pozisyonun tüm detaylarına erişim
    public Department? Department { get; set; } // Departmanın tüm detaylarına erişim
    public User? Manager { get; set; }

    // ── Hesap durumu ─────────────────────────────────────────────────────
    public bool IsActive { get; set; } = true;

    // ── Türetilmiş (DB'de tutulmaz) ──────────────────────────────────────
    public string FullName          => $"{FirstName} {LastName}".Trim();
    /// <summary>
    /// FullName joins first and last name with a space and trims the result, so a blank last name
    /// leaves no trailing space ("A" and "" give "A"). DisplayName puts the trimmed prefix before
    /// FullName only when the prefix is not blank; for example, prefix "Dr." with names "A" and "B"
    /// gives "Dr. A B".
    /// </summary>
    public string DisplayName       => string.IsNullOrWhiteSpace(NamePrefix)
        ? FullName
        : $"{NamePrefix.Trim()} {FullName}";

    /// <summary>
    /// This method is static and uses no instance state. A non-blank position wins and is trimmed;
    /// otherwise a non-blank title is trimmed; otherwise the result is null. For example, (" Head
    /// ", "Chief") gives "Head", (" ", " Chief") gives "Chief", and (null, "") gives null.
    /// </summary>
    public static string? ResolveSignaturePosition(string? position, string? titleName)
    {
        if (string.IsNullOrWhiteSpace(position))
        {
            return string.IsNullOrWhiteSpace(titleName) ? null : titleName.Trim();
        }
        return position.Trim();
    }

    /// <summary>
    /// Every navigation collection starts empty through the [] initializer, so items can be added
    /// to a new User without a null check.
    /// </summary>
    public ICollection<User> Subordinates { get; set; } = [];
    public ICollection<UserRole> UserRoles { get; set; } = [];
    public ICollection<UserPosition> UserPositions { get; set; } = [];
    public ICollection<DocumentSignatory> DocumentSignatories { get; set; } = [];
    public ICollection<DocumentWorkflowAction> WorkflowActions { get; set; } = [];
    public ICollection<DocumentWorkflowAction> ForwardedWorkflowActions { get; set; } = [];
    public ICollection<DocumentSavedSearch> DocumentSavedSearches { get; set; } = [];
    public ICollection<DocumentAccessLog> DocumentAccessLogs { get; set; } = [];
    public ICollection<OutgoingDelivery> PreparedOutgoingDeliveries { get; set; } = [];
    public ICollection<WorkTask> CreatedWorkTasks { get; set; } = [];
    public ICollection<WorkTaskAssignment> WorkTaskAssignments { get; set; } = [];
    public ICollection<InternalMessage> SentInternalMessages { get; set; } = [];
    public ICollection<InternalMessageRecipient> InternalMessageRecipients { get; set; } = [];
    public ICollection<UserFeedback> FeedbackItems { get; set; } = [];
    public ICollection<Department> ManagedDepartments { get; set; } = [];
    public ICollection<UserProxy> ProxiesAsDelegate { get; set; } = [];
    public ICollection<UserProxy> ProxiesAsProxy { get; set; } = [];
}
