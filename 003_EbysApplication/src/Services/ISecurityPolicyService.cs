/*
 * Declares session stamp handling: issue a stamp string for a user and IP, then check a stamp for
 * that user.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ISecurityPolicyService
{
    Task<SecuritySettingsDto> GetSettingsAsync();
    Task<string> IssueSessionStampAsync(Guid userId, string ipAddress, string updatedBy);
    Task<bool> IsSessionStampValidAsync(Guid userId, string sessionStamp);
}
