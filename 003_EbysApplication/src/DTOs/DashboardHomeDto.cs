/*
 * Bundles the dashboard home view into one record: six counts alongside six item lists for inbox,
 * agenda, notes, tasks, messages and recent documents.
 */
namespace Ebys.Application.DTOs;

public record DashboardHomeDto(
    int PendingInboxCount,
    int UpcomingCount,
    int PinnedNoteCount,
    int DraftDocumentCount,
    int PendingTaskCount,
    int UnreadMessageCount,
    IReadOnlyList<InboxItemDto> PendingInboxItems,
    IReadOnlyList<CalendarAgendaItemDto> UpcomingItems,
    IReadOnlyList<QuickNoteDto> PinnedNotes,
    IReadOnlyList<WorkTaskDto> PendingTasks,
    IReadOnlyList<InternalMessageInboxItemDto> UnreadMessages,
    IReadOnlyList<DocumentDto> RecentDocuments)
{
    /// <summary>
    /// These three init-only properties default to empty arrays or a new preference object, so
    /// callers may leave them unset without yielding null.
    /// </summary>
    public IReadOnlyList<PortalWidgetDto> SummaryWidgets { get; init; } = Array.Empty<PortalWidgetDto>();
    public UserPreferenceDto Preferences { get; init; } = new UserPreferenceDto();
    public IReadOnlyList<PortalWidgetDefinitionDto> AvailableWidgets { get; init; } = Array.Empty<PortalWidgetDefinitionDto>();
}
