/*
 * Describes portal widgets as records: a definition with descriptive text and styling classes, and
 * a displayed widget with a value and an optional link. A static catalog holds the widget key
 * strings and a default selection.
 */
namespace Ebys.Application.DTOs;

public record PortalWidgetDefinitionDto(
    string Key,
    string Title,
    string Description,
    string IconClass,
    string AccentClass);

public record PortalWidgetDto(
    string Key,
    string Title,
    string Subtitle,
    string IconClass,
    string AccentClass,
    string Value,
    string? LinkUrl = null,
    string? LinkText = null);

public static class PortalWidgetCatalog
{
    public const string PendingInbox = "pendingInbox";
    public const string Upcoming = "upcoming";
    public const string PinnedNotes = "pinnedNotes";
    public const string DraftDocuments = "draftDocuments";
    public const string AssignedTasks = "assignedTasks";
    public const string UnreadMessages = "unreadMessages";
    public const string RecentDocuments = "recentDocuments";
    public const string QuickActions = "quickActions";

    /// <summary>
    /// Four of the eight keys make up the default set, in this order. It is built once, when the
    /// property is first initialized.
    /// </summary>
    public static IReadOnlyList<string> DefaultKeys { get; } =
    [
        PendingInbox,
        AssignedTasks,
        UnreadMessages,
        Upcoming
    ];
}
