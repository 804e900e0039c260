/*
 * Checks that user preferences are normalised on save, and that a user who never saved gets the
 * defaults. Also checks that the offered cultures come in a fixed order with a case-insensitive
 * support check. The letterhead tests cover keeping a single default, unique trimmed names and the
 * validator's rules.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Enums;
using FluentValidation;

namespace Ebys.Tests;

/// <summary>A user's display preferences, the offered cultures, and the institution's letterheads.</summary>
public class PreferenceAndLetterheadTests
{
    [Fact]
    public async Task Saved_preferences_read_back_cleaned_and_keep_the_release_notes_mark()
    {
        using var host = new TestHost();
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var ali = await TestData.AddPersonAsync(host, "Ali", "Kaya", ayse.DepartmentId);
        using (var scope = host.Scope(ayse.UserId))
        {
            var preferences = scope.Get<IUserPreferenceService>();
            // The release-notes mark is set before the save, so the assertions can show that a
            // later preferences save leaves it in place.
            await preferences.MarkReleaseNotesSeenAsync(ayse.UserId, "2.4.0", "Ayşe Yılmaz");
            await preferences.SaveAsync(ayse.UserId, new SaveUserPreferenceDto
            {
                Theme = "DARK", Culture = " en-US ", LandingPage = "",
                PortalWidgetKeys = [" upcoming", "UPCOMING", "weather", PortalWidgetCatalog.QuickActions]
            }, "Ayşe Yılmaz");
        }

        using (var scope = host.Scope(ayse.UserId))
        {
            var preferences = scope.Get<IUserPreferenceService>();
            var saved = await preferences.GetAsync(ayse.UserId);
            // The saved values come back cleaned: the theme is lower-cased, the culture trimmed,
            // and the empty landing page replaced by the home page.
            Assert.Equal(("dark", "en-US", "/Home/Index", "2.4.0"), (saved.Theme, saved.Culture, saved.LandingPage, saved.LastSeenReleaseNotesVersion));
            // The widget keys are trimmed and de-duplicated ignoring case, the weather key is
            // dropped, and first-seen order is kept.
            Assert.Equal(["upcoming", "quickActions"], saved.PortalWidgetKeys);
            Assert.True(scope.Get<ILocalizationAdminService>().IsSupportedCulture(saved.Culture));

            // Another user's preferences are their own defaults.
            var other = await preferences.GetAsync(ali.UserId);
            Assert.Equal(("light", "tr-TR", (string?)null), (other.Theme, other.Culture, other.LastSeenReleaseNotesVersion));
            Assert.Equal(PortalWidgetCatalog.DefaultKeys, other.PortalWidgetKeys);
        }
    }

    [Fact]
    public void The_offered_cultures_are_turkish_first_then_english()
    {
        using var host = new TestHost();
        using var scope = host.Scope();
        var localization = scope.Get<ILocalizationAdminService>();
        Assert.Equal(["tr-TR", "en-US"], localization.GetSupportedCultures().Select(x => x.Culture));
        // The check ignores case, so a lower-case region still matches.
        Assert.True(localization.IsSupportedCulture("en-us"));
        Assert.False(localization.IsSupportedCulture("de-DE"));
    }

    /// <summary>
    /// Builds a valid classic letterhead whose logo width starts at 112. Line1 and the code can be
    /// overridden so a test can blank them.
    /// </summary>
    private static CreateLetterheadDto Letterhead(string name, bool isDefault, string? line1 = "T.C.", string? code = "12345678") => new(
        name, LetterheadTemplateType.Classic, null, null, LogoPosition.Left, 112, 96, true, false,
        line1, "Kurum Başkanlığı", "Strateji Dairesi", code, "Ankara", null, "bilgi@kurum.gov.tr", null, null, isDefault, true);

    [Fact]
    public async Task A_new_default_letterhead_takes_the_default_from_the_old_one()
    {
        using var host = new TestHost();
        using var scope = host.Scope();
        var letterheads = scope.Get<ILetterheadService>();
        var first = await letterheads.CreateAsync(Letterhead("Genel Antet", true), "admin");
        Assert.Equal(first.Id, (await letterheads.GetDefaultAsync()).Id);

        // A logo-only letterhead has no header lines; its oversized logo width falls back to the default.
        var second = await letterheads.CreateAsync(Letterhead(" Logolu Antet ", true, line1: null) with
        {
            TemplateType = LetterheadTemplateType.LogoOnly, ShowHeaderText = false, Line2 = null, Line3 = null, LogoWidth = 400
        }, "admin");
        // The stored name is trimmed, and the header line passed as null comes back as an empty
        // string.
        Assert.Equal(("Logolu Antet", 112, ""), (second.Name, second.LogoWidth, second.Line1));
        Assert.Equal(second.Id, (await letterheads.GetDefaultAsync()).Id);
        // Creating the second default cleared the flag on the first, and the listing puts the
        // default first.
        Assert.Equal([(true, "Logolu Antet"), (false, "Genel Antet")], (await letterheads.GetAllAsync()).Select(x => (x.IsDefault, x.Name)));

        // The clash is found despite the leading space, so names are compared after trimming.
        var taken = await Assert.ThrowsAsync<InvalidOperationException>(() => letterheads.CreateAsync(Letterhead(" Genel Antet", false), "admin"));
        Assert.Equal("Bu adla bir antet zaten var.", taken.Message);
        await letterheads.DeleteAsync(second.Id, "admin");
        // With no default left, any active letterhead serves.
        Assert.Equal(first.Id, (await letterheads.GetDefaultAsync()).Id);
    }

    [Fact]
    public async Task The_letterhead_validator_refuses_a_missing_institution_code_and_an_out_of_range_logo()
    {
        using var host = new TestHost();
        using var scope = host.Scope();
        var validator = scope.Get<IValidator<CreateLetterheadDto>>();
        // A missing first header line is allowed.
        Assert.True((await validator.ValidateAsync(Letterhead("Genel Antet", true, line1: null))).IsValid);

        // A whitespace-only code counts as missing and yields exactly one error, on
        // InstitutionCode.
        var noCode = await validator.ValidateAsync(Letterhead("Genel Antet", true, code: " "));
        Assert.Equal((nameof(CreateLetterheadDto.InstitutionCode), "Kurum kodu zorunludur."), (Assert.Single(noCode.Errors).PropertyName, noCode.Errors[0].ErrorMessage));
        // The "required" message belongs to the empty value, not to the length rule.
        var longName = await validator.ValidateAsync(Letterhead(new string('A', 151), true));
        Assert.DoesNotContain("zorunlu", Assert.Single(longName.Errors).ErrorMessage);
        var wide = await validator.ValidateAsync(Letterhead("Genel Antet", true) with { LogoWidth = 221, FooterEmail = "posta" });
        // A logo width of 221 is out of range and a bare word is not an e-mail. Both errors are
        // reported, in this order.
        Assert.Equal([nameof(CreateLetterheadDto.LogoWidth), nameof(CreateLetterheadDto.FooterEmail)], wide.Errors.Select(x => x.PropertyName));
    }
}
