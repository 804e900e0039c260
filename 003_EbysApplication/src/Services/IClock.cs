namespace Ebys.Application.Services;

/// <summary>
/// The current time, so that time-dependent rules can be tested.
/// </summary>
public interface IClock
{
    DateTime UtcNow { get; }
}
