namespace Ebys.Domain.Enums;

/// <summary>
/// Work task states: Open, Completed or Cancelled, numbered 1 to 3.
/// </summary>
public enum WorkTaskStatus
{
    Open = 1,
    Completed = 2,
    Cancelled = 3
}
