/*
 * Turns a user's chosen widget keys into dashboard summary cards. GetAvailableWidgets returns a
 * static catalog of eight definitions. BuildSummaryWidgets builds its cards separately, with
 * shorter subtitles, reading each card's number from the DashboardHomeDto and pairing it with a
 * target path and link label. Cards come out in the order of the preference list, one per key.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public class PortalService : IPortalService
{
    /// <summary>
    /// Returned as-is by GetAvailableWidgets. Its keys match the cases in BuildSummaryWidgets, but
    /// that method never reads this list, so text or styling changed here won't reach the summary
    /// cards.
    /// </summary>
    private static readonly IReadOnlyList<PortalWidgetDefinitionDto> Definitions = new[]
    {
        new PortalWidgetDefinitionDto("pendingInbox", "İşlem Bekleyen Evrak", "İmza, paraf ve havale bekleyen işler", "bi bi-inbox", "primary"),
        new PortalWidgetDefinitionDto("assignedTasks", "Açık Görev", "Kullanıcının tamamlaması beklenen görevler", "bi bi-list-task", "success"),
        new PortalWidgetDefinitionDto("unreadMessages", "Okunmamış Mesaj", "Kurumiçi mesaj kutusundaki yeni kayıtlar", "bi bi-chat-left-text", "danger"),
        new PortalWidgetDefinitionDto("upcoming", "Yaklaşan Kayıt", "Takvimde yaklaşan görev ve notlar", "bi bi-calendar3", "info"),
        new PortalWidgetDefinitionDto("pinnedNotes", "Sabitlenmiş Not", "Öne alınmış kişisel veya ortak notlar", "bi bi-journal-richtext", "warning"),
        new PortalWidgetDefinitionDto("draftDocuments", "Taslak Belge", "Henüz süreç başlatılmamış belgeler", "bi bi-file-earmark-text", "secondary"),
        new PortalWidgetDefinitionDto("recentDocuments", "Son Belgeler", "Kullanıcının son belge hareketleri", "bi bi-clock-history", "success"),
        new PortalWidgetDefinitionDto("quickActions", "Hızlı Erişim", "Sık kullanılan ekranlara hızlı geçiş", "bi bi-lightning-charge", "dark")
    };

    public IReadOnlyList<PortalWidgetDefinitionDto> GetAvailableWidgets() => Definitions;

    public IReadOnlyList<PortalWidgetDto> BuildSummaryWidgets(DashboardHomeDto dashboard, UserPreferenceDto preferences)
    {
        var widgets = new List<PortalWidgetDto>();

        // Each key yields exactly one card, so duplicate keys give duplicate cards and an empty
        // key list gives an empty result.
        foreach (var key in preferences.PortalWidgetKeys)
        {
            // Each case takes its value from the matching dashboard count. recentDocuments uses
            // the size of the RecentDocuments list, and quickActions always shows the literal "3".
            // Any unrecognised key falls to the discard case, which builds a pendingInbox card
            // with its key rewritten to "pendingInbox", so "foo" produces the same card as
            // "pendingInbox" itself.
            widgets.Add(key switch
            {
                "pendingInbox" => new PortalWidgetDto(key, "İşlem Bekleyen Evrak", "İmza, paraf, havale", "bi bi-inbox", "primary", dashboard.PendingInboxCount.ToString(), "/Inbox", "Gelen kutusu"),
                "assignedTasks" => new PortalWidgetDto(key, "Açık Görev", "Tamamlanması beklenen atamalar", "bi bi-list-task", "success", dashboard.PendingTaskCount.ToString(), "/Tasks", "Görevler"),
                "unreadMessages" => new PortalWidgetDto(key, "Okunmamış Mesaj", "Kurumiçi mesaj kutusu", "bi bi-chat-left-text", "danger", dashboard.UnreadMessageCount.ToString(), "/Messages", "Mesajlar"),
                "upcoming" => new PortalWidgetDto(key, "Yaklaşan Kayıt", "Takvim ve not ajandası", "bi bi-calendar3", "info", dashboard.UpcomingCount.ToString(), "/Calendar", "Takvim"),
                "pinnedNotes" => new PortalWidgetDto(key, "Sabitlenmiş Not", "Öncelikli notlar", "bi bi-journal-richtext", "warning", dashboard.PinnedNoteCount.ToString(), "/Notes", "Notlar"),
                "draftDocuments" => new PortalWidgetDto(key, "Taslak Belge", "Hazırlık aşamasındaki belgeler", "bi bi-file-earmark-text", "secondary", dashboard.DraftDocumentCount.ToString(), "/Document", "Belgeler"),
                "recentDocuments" => new PortalWidgetDto(key, "Son Belgeler", "Son altı kayıt içinden", "bi bi-clock-history", "success", dashboard.RecentDocuments.Count.ToString(), "/Document", "Belge listesi"),
                "quickActions" => new PortalWidgetDto(key, "Hızlı Erişim", "Belge, takvim ve not kısayolları", "bi bi-lightning-charge", "dark", "3", "/Home", "Kısayollar"),
                _ => new PortalWidgetDto("pendingInbox", "İşlem Bekleyen Evrak", "İmza, paraf, havale", "bi bi-inbox", "primary", dashboard.PendingInboxCount.ToString(), "/Inbox", "Gelen kutusu")
            });
        }

        return widgets;
    }
}
