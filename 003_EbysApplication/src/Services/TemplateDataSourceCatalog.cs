/*
 * Holds a fixed tree of data sources that templates can bind to: five object roots, each with
 * text, date or datetime leaves addressed by full dotted paths. The Root and Leaf helpers build
 * the nodes. GetCatalog hands out the shared static tree, and Contains walks it depth-first
 * through Flatten to check whether a path exists, ignoring case.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public sealed class TemplateDataSourceCatalog : ITemplateDataSourceCatalog
{
    /// <summary>
    /// One static tree is shared by every instance. Child paths repeat their root's prefix rather
    /// than being relative to it. The roots flagged true are selectedUser, selectedDepartment and
    /// document.
    /// </summary>
    private static readonly IReadOnlyList<TemplateDataSourceDescriptor> Catalog =
    [
        Root(
            "currentActor", "Aktif Kullanıcı", false,
            Leaf("currentActor.fullName", "Ad Soyad"),
            Leaf("currentActor.title", "Unvan"),
            Leaf("currentActor.position", "Pozisyon"),
            Leaf("currentActor.department.name", "Birim Adı"),
            Leaf("currentActor.department.code", "Birim Kodu"),
            Leaf("currentActor.department.parent.name", "Üst Birim"),
            new TemplateDataSourceDescriptor("currentActor.positionStartDate", "Göreve Başlama Tarihi", "date", false, false)
        ),
        Root(
            "selectedUser", "Seçilen Personel", true,
            Leaf("selectedUser.fullName", "Ad Soyad"),
            Leaf("selectedUser.firstName", "Ad"),
            Leaf("selectedUser.lastName", "Soyad"),
            Leaf("selectedUser.title", "Unvan"),
            Leaf("selectedUser.position", "Pozisyon"),
            Leaf("selectedUser.department.name", "Birim Adı"),
            Leaf("selectedUser.department.code", "Birim Kodu")
        ),
        Root(
            "selectedDepartment", "Seçilen Birim", true,
            Leaf("selectedDepartment.name", "Ad"),
            Leaf("selectedDepartment.code", "Kod"),
            Leaf("selectedDepartment.parent.name", "Üst Birim"),
            Leaf("selectedDepartment.manager", "Birim Yöneticisi")
        ),
        Root(
            "document", "Evrak", true,
            Leaf("document.number", "Evrak Numarası"),
            new TemplateDataSourceDescriptor("document.date", "Evrak Tarihi", "date", false, false),
            Leaf("document.subject", "Konu"),
            Leaf("document.title", "Başlık"),
            Leaf("document.type", "Belge Türü"),
            Leaf("document.confidentiality", "Gizlilik Derecesi")
        ),
        Root(
            "system", "Sistem", false,
            new TemplateDataSourceDescriptor("system.currentDate", "Bugünün Tarihi", "date", false, false),
            new TemplateDataSourceDescriptor("system.currentDateTime", "Güncel Tarih ve Saat", "datetime", false, false)
        )
    ];

    /// <summary>
    /// Returns the same list instance on every call.
    /// </summary>
    public IReadOnlyList<TemplateDataSourceDescriptor> GetCatalog() => Catalog;

    /// <summary>
    /// Root paths match too, so "system" and "SYSTEM.currentdate" both return true.
    /// "currentActor.department" returns false because only the listed paths exist. Each call
    /// rescans the whole tree.
    /// </summary>
    public bool Contains(string path)
    {
        return Catalog.SelectMany(Flatten)
            .Any(x => string.Equals(x.Path, path, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Yields in pre-order, parent before children. The recursion handles any depth, although the
    /// catalog only has two levels.
    /// </summary>
    private static IEnumerable<TemplateDataSourceDescriptor> Flatten(TemplateDataSourceDescriptor descriptor)
    {
        yield return descriptor;
        foreach (var child in descriptor.Children.SelectMany(Flatten))
        {
            yield return child;
        }
    }

    /// <summary>
    /// Roots are always of kind "object". The children array is spread into a new collection.
    /// </summary>
    private static TemplateDataSourceDescriptor Root(string path, string label, bool requiresSelection, params TemplateDataSourceDescriptor[] children)
        => new(path, label, "object", false, requiresSelection) { Children = [.. children] };

    /// <summary>
    /// Leaves are always "text" with both flags false. Date and datetime entries skip this helper
    /// and call the constructor directly.
    /// </summary>
    private static TemplateDataSourceDescriptor Leaf(string path, string label)
        => new(path, label, "text", false, false);
}
