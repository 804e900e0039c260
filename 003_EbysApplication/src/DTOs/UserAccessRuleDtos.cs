/*
 * Per-user access rule records matching an address or CIDR; the save form lacks Id and UserName,
 * and Scope defaults to "All".
 */
namespace Ebys.Application.DTOs;

public record UserAccessRuleDto(Guid Id, Guid UserId, string UserName, string RuleType, string AddressOrCidr, bool IsActive, string Scope = "All");
public record SaveUserAccessRuleDto(Guid UserId, string RuleType, string AddressOrCidr, bool IsActive, string Scope = "All");
