/*
 * Defines the fixed set of permissions the application knows about, and a rule that puts any
 * permission name into a global or tenant scope. Each permission is a PermissionDefinition record.
 * It carries a dotted system name, a Turkish display name, the group it belongs to and its
 * position inside that group. PermissionCatalog exposes the full list through All. Separately,
 * ResolveScope maps any system name to a PermissionScope by looking at its leading prefix. The two
 * work independently: entries in All get their Scope only from the constructor argument, and
 * building the list never calls ResolveScope.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.Authorization;

/// <summary>
/// Immutable description of one permission. SystemName is the dotted key, such as "Document.Edit".
/// GroupKey and GroupName bundle entries for display, and SortOrder ranks an entry only among
/// entries with the same GroupKey. When a caller omits them, Description defaults to null and Scope
/// to Tenant, so a definition is tenant-scoped unless Scope is passed by name.
/// </summary>
public sealed record PermissionDefinition(
    string SystemName,
    string Name,
    string GroupKey,
    string GroupName,
    int SortOrder,
    string? Description = null,
    PermissionScope Scope = PermissionScope.Tenant);

/// <summary>
/// Static holder with no mutable state, so both members can be used without any setup. All is
/// created once, during type initialization, and the same list instance is returned on every read.
/// </summary>
public static class PermissionCatalog
{
    /// <summary>
    /// Classifies a permission system name as Global when it starts with one of the administrative
    /// prefixes below, and as Tenant otherwise. The name does not have to appear in All, since any
    /// string is accepted. An empty string matches no prefix and yields Tenant. A null string
    /// throws, because StartsWith is called on it inside the lambda.
    /// </summary>
    public static PermissionScope ResolveScope(string systemName)
    {
        // Each prefix ends in a dot, so only a whole leading segment matches. "UserProxy.View" and
        // "Users.X" do not match "User.", while "user.view" does, because the comparison ignores
        // case. The array is rebuilt on every call, and Any stops at the first matching prefix.
        // Adding a prefix here turns every name under it Global for callers of this method, but
        // does not change the Scope stored on existing catalog entries.
        var hasPrefix = new[]
        {
            "User.",
            "Department.",
            "Role.",
            "SystemSettings.",
            "Letterhead.",
            "SdpCode.",
            "Audit.",
            "SystemError.",
            "SystemMonitoring.",
            "UserAccessRule.",
            "Help.",
            "AdditionalPosition."
        }.Any(prefix => systemName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase));

        // Only two outcomes exist. For example, ResolveScope("Audit.View") finds "Audit." and
        // returns Global, while ResolveScope("Document.View") matches nothing and returns Tenant.
        return hasPrefix ? PermissionScope.Global : PermissionScope.Tenant;
    }

    /// <summary>
    /// Complete permission list in declaration order. SortOrder restarts at 10 in every group and
    /// rises in steps of 10. Grouping comes from GroupKey, not from the SystemName prefix or the
    /// blank lines. The "Documents." entries belong to group "Document", and "Kep.Operate" sits
    /// next to the system settings entries yet has its own "Kep" group. No entry sets Description.
    /// Only the AdditionalPosition and SystemMonitoring entries pass Scope: Global. Every other
    /// entry keeps the Tenant default, including names such as "User.View" for which ResolveScope
    /// returns Global.
    /// </summary>
    public static IReadOnlyList<PermissionDefinition> All { get; } =
    [
        new("Dashboard.View", "Paneli Görüntüle", "Dashboard", "Kontrol Paneli", 10),

        new("Document.View", "Belgeleri Görüntüle", "Document", "Belge Yönetimi", 10),
        new("Document.ViewAll", "Tüm Evrakları Görüntüle", "Document", "Belge Yönetimi", 20),
        new("Document.Create", "Belge Oluştur", "Document", "Belge Yönetimi", 30),
        new("Document.Edit", "Belge Düzenle", "Document", "Belge Yönetimi", 40),
        new("Document.Delete", "Belge Sil", "Document", "Belge Yönetimi", 50),
        new("Document.Preview", "Belge Önizle", "Document", "Belge Yönetimi", 60),
        new("Document.SendForApproval", "Belgeyi Onaya Gönder", "Document", "Belge Yönetimi", 70),
        new("Document.Cancel", "Belgeyi İptal Et", "Document", "Belge Yönetimi", 80),
        new("Document.Withdraw", "Belgeyi Geri Çek", "Document", "Belge Yönetimi", 90),
        new("Document.Sign", "Belgeyi İmzala", "Document", "Belge Yönetimi", 100),
        new("Document.SendKep", "KEP ile Gönder", "Document", "Belge Yönetimi", 110),
        new("Documents.Restore", "Silinen Belgeleri Geri Yükle", "Document", "Belge Yönetimi", 120),
        new("Documents.UnlockAny", "Tüm Belge Kilitlerini Kaldır", "Document", "Belge Yönetimi", 130),
        new("Documents.RestoreVersion", "Belge Sürümünü Geri Yükle", "Document", "Belge Yönetimi", 140),

        new("Archive.View", "Arşivi Görüntüle", "Archive", "Arşiv Yönetimi", 10),
        new("Archive.AddDocument", "Arşive Belge Ekle", "Archive", "Arşiv Yönetimi", 20),
        new("Archive.EditDocument", "Arşiv Belgesini Düzenle", "Archive", "Arşiv Yönetimi", 30),
        new("Archive.DeleteDocument", "Arşiv Belgesini Sil", "Archive", "Arşiv Yönetimi", 40),
        new("Archive.EditMetadata", "Arşiv Metadata Düzenle", "Archive", "Arşiv Yönetimi", 50),
        new("Archive.ChangeDocumentType", "Arşiv Belge Türünü Değiştir", "Archive", "Arşiv Yönetimi", 60),
        new("Archive.Download", "Arşiv Belgesi İndir", "Archive", "Arşiv Yönetimi", 70),
        new("Archive.Move", "Arşiv Kaynağını Taşı", "Archive", "Arşiv Yönetimi", 80),
        new("Archive.Share", "Arşiv Kaynağını Paylaş", "Archive", "Arşiv Yönetimi", 90),
        new("Archive.Manage", "Arşivi Yönet", "Archive", "Arşiv Yönetimi", 100),
        new("Archive.ManageRetention", "Arşiv Saklama ve İmha Süreçlerini Yönet", "Archive", "Arşiv Yönetimi", 110),
        new("Archive.ManageMigration", "Arşiv Geçişini Yönet", "Archive", "Arşiv Yönetimi", 120),

        new("Inbox.View", "Gelen Kutusunu Görüntüle", "Inbox", "Gelen Kutusu", 10),

        new("Workflow.Approve", "Onayla", "Workflow", "İş Akışı", 10),
        new("Workflow.Reject", "Reddet", "Workflow", "İş Akışı", 20),
        new("Workflow.Forward", "Havale Et", "Workflow", "İş Akışı", 30),
        new("Workflow.ForwardIncoming", "Gelen Evrakı Havale Et", "Workflow", "İş Akışı", 40),
        new("Workflow.ReturnIncoming", "Gelen Evrakı İade Et", "Workflow", "İş Akışı", 50),
        new("Workflow.CancelIncoming", "Gelen Evrakı İptal Et", "Workflow", "İş Akışı", 60),

        new("WorkflowDefinition.View", "İş Akışı Tanımlarını Görüntüle", "WorkflowDefinition", "İş Akışı Tanımları", 10),
        new("WorkflowDefinition.Edit", "İş Akışı Tanımlarını Düzenle", "WorkflowDefinition", "İş Akışı Tanımları", 20),

        new("User.View", "Kullanıcıları Görüntüle", "User", "Kullanıcı Yönetimi", 10),
        new("User.Create", "Kullanıcı Oluştur", "User", "Kullanıcı Yönetimi", 20),
        new("User.Edit", "Kullanıcı Düzenle", "User", "Kullanıcı Yönetimi", 30),
        new("User.Delete", "Kullanıcı Sil", "User", "Kullanıcı Yönetimi", 40),

        new("Department.View", "Birimleri Görüntüle", "Department", "Birim Yönetimi", 10),
        new("Department.Create", "Birim Oluştur", "Department", "Birim Yönetimi", 20),
        new("Department.Edit", "Birim Düzenle", "Department", "Birim Yönetimi", 30),
        new("Department.Delete", "Birim Sil", "Department", "Birim Yönetimi", 40),

        new("Role.View", "Rolleri Görüntüle", "Role", "Rol Yönetimi", 10),
        new("Role.Create", "Rol Oluştur", "Role", "Rol Yönetimi", 20),
        new("Role.Edit", "Rol Düzenle", "Role", "Rol Yönetimi", 30),
        new("Role.Delete", "Rol Sil", "Role", "Rol Yönetimi", 40),
        new("Role.ManagePermissions", "Yetki Matrisi Yönet", "Role", "Rol Yönetimi", 50),

        new("ExternalRecipient.View", "Muhatapları Görüntüle", "ExternalRecipient", "Muhatap Yönetimi", 10),
        new("ExternalRecipient.Create", "Muhatap Oluştur", "ExternalRecipient", "Muhatap Yönetimi", 20),
        new("ExternalRecipient.Edit", "Muhatap Düzenle", "ExternalRecipient", "Muhatap Yönetimi", 30),
        new("ExternalRecipient.Delete", "Muhatap Sil", "ExternalRecipient", "Muhatap Yönetimi", 40),

        new("Letterhead.View", "Antetleri Görüntüle", "Letterhead", "Antet Yönetimi", 10),
        new("Letterhead.Create", "Antet Oluştur", "Letterhead", "Antet Yönetimi", 20),
        new("Letterhead.Edit", "Antet Düzenle", "Letterhead", "Antet Yönetimi", 30),
        new("Letterhead.Delete", "Antet Sil", "Letterhead", "Antet Yönetimi", 40),

        new("SdpCode.View", "SDP Kodlarını Görüntüle", "SdpCode", "SDP Yönetimi", 10),
        new("SdpCode.Create", "SDP Kodu Oluştur", "SdpCode", "SDP Yönetimi", 20),
        new("SdpCode.Edit", "SDP Kodu Düzenle", "SdpCode", "SDP Yönetimi", 30),
        new("SdpCode.Delete", "SDP Kodu Sil", "SdpCode", "SDP Yönetimi", 40),

        new("Report.View", "Raporları Görüntüle", "Report", "Raporlama", 10),
        new("Report.UserActivity", "Kullanıcı Aktivite Raporu", "Report", "Raporlama", 20),

        new("SystemSettings.View", "Sistem Ayarlarını Görüntüle", "SystemSettings", "Sistem Ayarları", 10),
        new("SystemSettings.Edit", "Sistem Ayarlarını Düzenle", "SystemSettings", "Sistem Ayarları", 20),
        new("Kep.Operate", "KEP Merkezini Kullan", "Kep", "KEP Merkezi", 10),

        new("Automation.View", "Otomasyon Kurallarını Görüntüle", "Automation", "Otomasyon", 10),
        new("Automation.EditInstitution", "Kurum Otomasyonlarını Düzenle", "Automation", "Otomasyon", 20),
        new("Automation.EditPersonal", "Kişisel Otomasyonlarını Düzenle", "Automation", "Otomasyon", 30),
        new("UserProxy.View", "Vekalet Kayıtlarını Görüntüle", "UserProxy", "Vekalet Yönetimi", 10),
        new("UserProxy.Create", "Vekalet Oluştur", "UserProxy", "Vekalet Yönetimi", 20),
        new("UserProxy.Cancel", "Vekalet İptal Et", "UserProxy", "Vekalet Yönetimi", 30),

        new("AdditionalPosition.View", "Ek Pozisyonları Görüntüle", "AdditionalPosition", "Ek Pozisyon Yönetimi", 10, Scope: PermissionScope.Global),
        new("AdditionalPosition.Create", "Ek Pozisyon Ataması Başlat", "AdditionalPosition", "Ek Pozisyon Yönetimi", 20, Scope: PermissionScope.Global),
        new("AdditionalPosition.Edit", "Ek Pozisyon Atamasını Düzenle", "AdditionalPosition", "Ek Pozisyon Yönetimi", 30, Scope: PermissionScope.Global),
        new("AdditionalPosition.Cancel", "Ek Pozisyon Atamasını İptal Et", "AdditionalPosition", "Ek Pozisyon Yönetimi", 40, Scope: PermissionScope.Global),
        new("AdditionalPosition.Configure", "Ek Pozisyon Altyapısını Yapılandır", "AdditionalPosition", "Ek Pozisyon Yönetimi", 50, Scope: PermissionScope.Global),

        new("FormTemplate.View", "Form Şablonlarını Görüntüle", "FormTemplate", "Dinamik Formlar", 10),
        new("FormTemplate.Create", "Form Şablonu Oluştur", "FormTemplate", "Dinamik Formlar", 20),
        new("FormTemplate.Edit", "Form Şablonu Düzenle", "FormTemplate", "Dinamik Formlar", 30),
        new("FormTemplate.Delete", "Form Şablonu Sil", "FormTemplate", "Dinamik Formlar", 40),
        new("FormTemplate.Use", "Form Oluştur", "FormTemplate", "Dinamik Formlar", 50),
        new("FormTemplate.Publish", "Form Şablonu Yayınla", "FormTemplate", "Dinamik Formlar", 60),
        new("FormTemplate.ManageAccess", "Form Şablonu Erişimini Yönet", "FormTemplate", "Dinamik Formlar", 70),
        new("FormTemplate.ManageSystemTemplates", "Sistem Form Şablonlarını Yönet", "FormTemplate", "Dinamik Formlar", 80),

        new("Calendar.View", "Takvimi Görüntüle", "Calendar", "Takvim", 10),
        new("Calendar.Create", "Takvim Girdisi Oluştur", "Calendar", "Takvim", 20),
        new("Calendar.Edit", "Takvim Girdisi Düzenle", "Calendar", "Takvim", 30),
        new("Calendar.Delete", "Takvim Girdisi Sil", "Calendar", "Takvim", 40),
        new("Calendar.ManageShared", "Paylaşımlı Takvim Girdilerini Yönet", "Calendar", "Takvim", 50),

        new("Notes.View", "Notları Görüntüle", "Notes", "Notlar", 10),
        new("Notes.Create", "Not Oluştur", "Notes", "Notlar", 20),
        new("Notes.Edit", "Not Düzenle", "Notes", "Notlar", 30),
        new("Notes.Delete", "Not Sil", "Notes", "Notlar", 40),
        new("Notes.ManageShared", "Paylaşımlı Notları Yönet", "Notes", "Notlar", 50),

        new("Tasks.View", "Görevleri Görüntüle", "Tasks", "Görev Yönetimi", 10),
        new("Tasks.Create", "Görev Oluştur", "Tasks", "Görev Yönetimi", 20),
        new("Tasks.Edit", "Görev Güncelle", "Tasks", "Görev Yönetimi", 30),

        new("Messages.View", "Mesajları Görüntüle", "Messages", "Kurumiçi Mesajlaşma", 10),
        new("Messages.Create", "Mesaj Gönder", "Messages", "Kurumiçi Mesajlaşma", 20),

        new("Feedback.View", "Geri Bildirimleri Görüntüle", "Feedback", "Kullanıcı Geri Bildirimleri", 10),
        new("Feedback.Resolve", "Geri Bildirimleri Çöz", "Feedback", "Kullanıcı Geri Bildirimleri", 20),

        new("Audit.View", "Denetim Günlüğünü Görüntüle", "Audit", "Denetim", 10),

        new("SystemError.View", "Sistem Hata Kayıtlarını Görüntüle", "SystemError", "Sistem Hataları", 10),

        new("SystemMonitoring.View", "Sistem Durumunu Görüntüle", "SystemMonitoring", "Sistem İzleme ve Bakım", 10, Scope: PermissionScope.Global),
        new("SystemMonitoring.ViewBackups", "Yedekleri Görüntüle", "SystemMonitoring", "Sistem İzleme ve Bakım", 20, Scope: PermissionScope.Global),
        new("SystemMonitoring.StartBackup", "Veritabanı Yedeği Başlat", "SystemMonitoring", "Sistem İzleme ve Bakım", 30, Scope: PermissionScope.Global),

        new("UserAccessRule.Manage", "Kullanıcı IP/CIDR Kurallarını Yönet", "UserAccessRule", "Erişim Kuralları", 10),

        new("Help.Manage", "Yardım İçeriklerini Yönet", "Help", "Yardım", 10)
    ];
}
