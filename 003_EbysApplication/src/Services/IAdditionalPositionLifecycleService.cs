namespace Ebys.Application.Services;

public interface IAdditionalPositionLifecycleService
{
    /// <summary>utcNow'a gore suresi dolmus kayitlari Expired'a alir; islenen sayisini doner.</summary>
    Task<int> ProcessDueAsync(DateTime utcNow, CancellationToken cancellationToken = default);
}
