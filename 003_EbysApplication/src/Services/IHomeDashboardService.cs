/*
 * Declares one dashboard read for a user Guid plus a canManageShared flag.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IHomeDashboardService
{
    Task<DashboardHomeDto> GetAsync(Guid currentUserId, bool canManageShared);
}
