using Ebys.Application.Services;

namespace Ebys.Infrastructure.Services;

/// <summary>
/// The machine's clock, in UTC.
/// </summary>
public sealed class SystemClock : IClock
{
    public DateTime UtcNow => DateTime.UtcNow;
}
