/*
 * Immutable records moving archive location data in and out of the application; the create shape
 * lacks an Id, while read and update carry one.
 */
namespace Ebys.Application.DTOs;

public record ArchiveLocationDto(
    Guid Id,
    string Name,
    string? Building,
    string? Room,
    string? Cabinet,
    string? Shelf,
    string? Notes)
{
    /// <summary>
    /// Joins only the non-blank parts in the fixed order Name, Building, Room, Cabinet, Shelf, and
    /// leaves Notes out; for example, Name "A", Building null and Room "101" give "A / 101".
    /// </summary>
    public string DisplayText =>
        string.Join(" / ", new[]
        {
            Name,
            Building,
            Room,
            Cabinet,
            Shelf
        }.Where(x => !string.IsNullOrWhiteSpace(x)));
}

public record CreateArchiveLocationDto(
    string Name,
    string? Building,
    string? Room,
    string? Cabinet,
    string? Shelf,
    string? Notes);

public record UpdateArchiveLocationDto(
    Guid Id,
    string Name,
    string? Building,
    string? Room,
    string? Cabinet,
    string? Shelf,
    string? Notes);
