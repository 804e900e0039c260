namespace Ebys.Application.DTOs;

/// <summary>
/// A position with the number of users that hold it.
/// </summary>
public record PositionDto(Guid Id, string Name)
{
    public int UserCount { get; init; }
}
