namespace Ebys.Application.Common.Wrappers;

/// <summary>
/// Orders a query by one property path; Direction is "asc" or "desc" (any other value sorts
/// ascending).
/// </summary>
public sealed record SortDescriptor(string Field, string Direction = "asc")
{
    public bool Descending => string.Equals(Direction, "desc", StringComparison.OrdinalIgnoreCase);
}
