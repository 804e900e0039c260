/*
 * Holds a calendar date range and four include filters, all true unless a caller sets them false.
 */
namespace Ebys.Application.DTOs;

public record CalendarQueryDto(
  DateTime RangeStart, DateTime RangeEnd)
{
  public bool IncludePersonal { get; init; } = true;
  public bool IncludeDepartment { get; init; } = true;
  public bool IncludeInstitution { get; init; } = true;
  public bool IncludeCompleted { get; init; } = true;
}
