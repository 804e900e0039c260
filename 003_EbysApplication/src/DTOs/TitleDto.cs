namespace Ebys.Application.DTOs;

/// <summary>
/// A title with the number of users that hold it.
/// </summary>
public record TitleDto(Guid Id, string Name)
{
    public int UserCount { get; init; }
}
