using Ebys.Domain.Enums;

namespace Ebys.Domain.Entities;

/// <summary>
/// Kullanıcı bazlı ağ erişim kuralı.
/// Bir kullanıcı için birden fazla kural tanımlanabilir.
/// RuleType: "Allow" veya "Deny"
/// AddressOrCidr: Tek IP ("192.168.1.10") veya CIDR notasyonu ("192.168.1.0/24")
/// </summary>
public class UserAccessRule : BaseEntity
{
	public Guid UserId { get; set; }
	/// <summary>
	/// Plain string, so values are not checked against "Allow" or "Deny" here; new rules default to
	/// Allow and active.
	/// </summary>
	public string RuleType { get; set; } = "Allow"; // "Allow" veya "Deny"
	/// <summary>
	/// A single address or a CIDR range in one field; callers must parse both forms.
	/// </summary>
	public string AddressOrCidr { get; set; } = string.Empty;
	public bool IsActive { get; set; } = true;
	/// <summary>Kural hangi arayüzlere uygulanır (Web / Mobil / Tümü).</summary>
	public NetworkAccessScope Scope { get; set; } = NetworkAccessScope.All;

	// ── Navigation ──────────────────────────────────────
	public User User { get; set; } = null!;
}
