/*
 * Marks an agenda item as a task or a note. No member has the value 0.
 */
namespace Ebys.Application.DTOs;

public enum CalendarAgendaItemType
{
    Task = 1,
    Note = 2
}
