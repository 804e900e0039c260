/*
 * Manages per-user allow and deny rules that hold an IP address or CIDR range, working through the
 * unit of work. Listing joins each rule to its user's name. Create and update run Validate and
 * ParseScope before touching the repository, so bad input throws before anything is added or
 * saved.
 */
using Ebys.Application.DTOs; using Ebys.Domain.Entities; using Ebys.Domain.Enums; using Ebys.Domain.Interfaces;
namespace Ebys.Application.Services; public sealed class UserAccessRuleService(IUnitOfWork uow):IUserAccessRuleService{
 /// <summary>
 /// Users for all distinct rule user ids are fetched in one query, and the query is skipped when
 /// there are no rules. A rule whose user is not found gets a fixed placeholder name. Results are
 /// ordered by UserId, then RuleType.
 /// </summary>
 public async Task<IReadOnlyList<UserAccessRuleDto>> GetAllAsync(){var rules=(await uow.UserAccessRules.GetAllAsync()).OrderBy(x=>x.UserId).ThenBy(x=>x.RuleType).ToList();var userIds=rules.Select(r=>r.UserId).Distinct().ToList();var users=userIds.Count==0?new Dictionary<Guid,User>():(await uow.Users.FindAsync(x=>userIds.Contains(x.Id))).ToDictionary(x=>x.Id);return rules.Select(x=>new UserAccessRuleDto(x.Id,x.UserId,users.TryGetValue(x.UserId,out var user)?user.FullName:"Bilinmeyen kullanıcı",x.RuleType,x.AddressOrCidr,x.IsActive,x.Scope.ToString())).ToList();}
 public async Task CreateAsync(SaveUserAccessRuleDto dto,string createdBy){Validate(dto);await uow.UserAccessRules.AddAsync(new(){UserId=dto.UserId,RuleType=dto.RuleType,AddressOrCidr=dto.AddressOrCidr.Trim(),IsActive=dto.IsActive,Scope=ParseScope(dto.Scope),CreatedBy=createdBy});await uow.SaveChangesAsync();}
 /// <summary>
 /// Throws if the id is unknown. Otherwise it overwrites every editable field, trimming the address
 /// as create does.
 /// </summary>
 public async Task UpdateAsync(Guid id,SaveUserAccessRuleDto dto,string updatedBy){Validate(dto);var e=await uow.UserAccessRules.GetByIdAsync(id)??throw new InvalidOperationException("Erişim kuralı bulunamadı.");e.UserId=dto.UserId;e.RuleType=dto.RuleType;e.AddressOrCidr=dto.AddressOrCidr.Trim();e.IsActive=dto.IsActive;e.Scope=ParseScope(dto.Scope);e.UpdatedBy=updatedBy;uow.UserAccessRules.Update(e);await uow.SaveChangesAsync();}
 /// <summary>
 /// Sets UpdatedBy to the deleting user before Delete is called.
 /// </summary>
 public async Task DeleteAsync(Guid id,string deletedBy){var e=await uow.UserAccessRules.GetByIdAsync(id)??throw new InvalidOperationException("Erişim kuralı bulunamadı.");e.UpdatedBy=deletedBy;uow.UserAccessRules.Delete(e);await uow.SaveChangesAsync();}
 private static void Validate(SaveUserAccessRuleDto dto){if(dto.RuleType is not ("Allow" or "Deny"))throw new InvalidOperationException("Kural türü izin veya ret olmalıdır.");var parts=dto.AddressOrCidr.Trim().Split('/',2);if(!System.Net.IPAddress.TryParse(parts[0],out var ip))throw new InvalidOperationException("Geçerli bir IPv4/IPv6 adresi veya CIDR giriniz.");if(parts.Length==2&&(!int.TryParse(parts[1],out var prefix)||prefix<0||prefix>ip.GetAddressBytes().Length*8))throw new InvalidOperationException("CIDR öneki geçersiz.");}
 /// <summary>
 /// Parsing is case-insensitive, and Enum.TryParse also accepts numeric strings.
 /// </summary>
 private static NetworkAccessScope ParseScope(string value)=>Enum.TryParse(value,true,out NetworkAccessScope s)?s:throw new InvalidOperationException("Erişim kapsamı All, Web veya Mobile olmalıdır.");
}
