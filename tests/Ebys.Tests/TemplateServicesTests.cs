/*
 * Covers the template services. Content templates belong to one user, have unique trimmed names,
 * and only their owner may edit them. Placeholders are parsed and filled from the data-source
 * resolver in the double-brace, single-brace and combined dialects. Form-template grants let a
 * named user use a template without editing it. Each test seeds people and records through the
 * shared test host, then acts in a scope opened for one user.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

public class TemplateServicesTests
{
    [Fact]
    public async Task Content_template_names_are_unique_per_user_and_only_the_owner_may_change_or_delete()
    {
        using var host = new TestHost();
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var mehmet = await TestData.AddPersonAsync(host, "Mehmet", "Demir", ayse.DepartmentId);
        using var scope = host.Scope(ayse.UserId);
        var templates = scope.Get<IContentTemplateService>();
        var letter = await templates.CreateAsync(new CreateContentTemplateDto("Resmi yazı", "<p>Sayın {Ad}</p>") { Description = " Giden " }, ayse.UserId, "Ayşe");
        var minutes = await templates.CreateAsync(new CreateContentTemplateDto("Tutanak", "<p>Tutanak</p>"), ayse.UserId, "Ayşe");

        // A name that differs only by surrounding spaces clashes, and so does renaming one
        // template to the name of another with the same owner.
        await Assert.ThrowsAsync<InvalidOperationException>(() => templates.CreateAsync(new CreateContentTemplateDto(" Resmi yazı ", "<p/>"), ayse.UserId, "Ayşe"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => templates.UpdateAsync(new UpdateContentTemplateDto(letter.Id, "Tutanak", "<p/>"), ayse.UserId, "Ayşe"));
        using (var other = host.Scope(mehmet.UserId))
        {
            var theirs = other.Get<IContentTemplateService>();
            // A second user may reuse the same name, since uniqueness is per owner, but may not
            // change or delete the first user's template.
            await theirs.CreateAsync(new CreateContentTemplateDto("Resmi yazı", "<p>Mehmet</p>"), mehmet.UserId, "Mehmet");
            await Assert.ThrowsAsync<InvalidOperationException>(() => theirs.UpdateAsync(new UpdateContentTemplateDto(letter.Id, "Resmi yazı", "<p/>"), mehmet.UserId, "Mehmet"));
            await Assert.ThrowsAsync<InvalidOperationException>(() => theirs.DeleteAsync(letter.Id, mehmet.UserId, "Mehmet"));
        }

        await templates.UpdateAsync(new UpdateContentTemplateDto(letter.Id, "Resmi yazı", "<p>Sayın {Ad} {Soyad}</p>"), ayse.UserId, "Ayşe");
        await templates.DeleteAsync(minutes.Id, ayse.UserId, "Ayşe");
        var listed = Assert.Single(await templates.GetByUserAsync(ayse.UserId));
        // The update passed no description, so the one given at creation is cleared.
        Assert.Equal(("Resmi yazı", "<p>Sayın {Ad} {Soyad}</p>", null), (listed.Name, listed.HtmlContent, listed.Description));
    }

    [Fact]
    public async Task Placeholders_of_a_letter_are_filled_from_the_data_sources_and_unknown_ones_are_kept()
    {
        using var host = new TestHost();
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var mehmet = await TestData.AddPersonAsync(host, "Mehmet", "Demir", departmentName: "Mali Hizmetler");
        // A document owned by the second person, with no grant to the first, used to check that
        // the resolver refuses it.
        var hidden = new Document { DocumentNumber = "E-1", Title = "Gizli", Subject = "Gizli", OwnerUserId = mehmet.UserId, CreatedBy = "seed" };
        using (var seed = host.Scope())
        {
            await seed.Get<IUnitOfWork>().Documents.AddAsync(hidden);
            await seed.Get<IUnitOfWork>().SaveChangesAsync();
        }
        using var scope = host.Scope(ayse.UserId);
        var parser = scope.Get<ITemplatePlaceholderParser>();
        var catalog = scope.Get<ITemplateDataSourceCatalog>();
        var resolver = scope.Get<ITemplateDataSourceResolver>();
        // Spaces inside the braces are tolerated, and the single-brace marker is not a
        // double-brace placeholder. The unknown double-brace key is kept.
        const string text = "<p>Sayın {{selectedUser.fullName}} ({{ selectedUser.department.name }}),</p><p>Konu: {{form.konu}}</p>"
            + "<p>{{currentActor.fullName}} / {{currentActor.department.name}}</p><p>{{eski.alan}} {Ad}</p>";
        var context = new TemplateResolutionContextDto { SelectedUserId = mehmet.UserId, FormValues = new Dictionary<string, string> { ["konu"] = "Yıllık izin" } };

        var values = new Dictionary<string, string>();
        // Only keys the catalog knows, or form values, are resolved, and a null result becomes an
        // empty string. Everything else is left for preserveUnknown to keep.
        foreach (var token in parser.Parse(text, TemplatePlaceholderDialect.DoubleBrace))
            if (catalog.Contains(token.Key) || token.Key.StartsWith("form."))
                values[token.Key] = await resolver.ResolveAsync(token.Key, context, ayse.UserId) ?? string.Empty;
        var letter = parser.Replace(text, values, TemplatePlaceholderDialect.DoubleBrace, preserveUnknown: true);

        // selectedUser comes from the context's selected user id and currentActor from the user
        // passed to the resolver, each with its department name.
        Assert.Equal("<p>Sayın Mehmet Demir (Mali Hizmetler),</p><p>Konu: Yıllık izin</p><p>Ayşe Yılmaz / Yazı İşleri</p><p>{{eski.alan}} {Ad}</p>", letter);
        // The batch generator's dialect fills single braces only; without preserveUnknown an unknown marker is blanked.
        Assert.Equal("{{eski.alan}} Ali", parser.Replace("{{eski.alan}} {Ad}", new Dictionary<string, string> { ["ad"] = "Ali" }, TemplatePlaceholderDialect.SingleBrace, true));
        Assert.Equal(" Ali", parser.Replace("{{eski.alan}} {Ad}", new Dictionary<string, string> { ["Ad"] = "Ali" }, TemplatePlaceholderDialect.All));
        // A document the user may not view is refused, not resolved to nothing.
        await Assert.ThrowsAsync<InvalidOperationException>(() => resolver.ResolveAsync("document.subject", context with { DocumentId = hidden.Id }, ayse.UserId));
    }

    [Fact]
    public async Task Template_grants_let_a_named_user_use_but_not_edit_and_refuse_a_grant_without_target()
    {
        using var host = new TestHost();
        var owner = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var user = await TestData.AddPersonAsync(host, "Mehmet", "Demir", owner.DepartmentId);
        var stranger = await TestData.AddPersonAsync(host, "Zeynep", "Kaya", owner.DepartmentId);
        var template = new FormTemplate { Name = "Satın alma talebi", OwnerUserId = owner.UserId, CreatedBy = "seed" };
        using (var seed = host.Scope())
        {
            await seed.Get<IUnitOfWork>().FormTemplates.AddAsync(template);
            await seed.Get<IUnitOfWork>().SaveChangesAsync();
        }
        using var scope = host.Scope(owner.UserId);
        var grants = scope.Get<ITemplateAuthorizationService>();

        // A user grant without a user id is refused, and nothing is stored.
        await Assert.ThrowsAsync<InvalidOperationException>(() => grants.ReplaceGrantsAsync(template.Id, [new TemplateAccessGrantDto(null, FormTemplatePrincipalType.User, null, FormTemplateAccessLevel.Use)], "Ayşe"));
        Assert.Empty(await grants.GetGrantsAsync(template.Id));
        var useGrant = new TemplateAccessGrantDto(null, FormTemplatePrincipalType.User, user.UserId, FormTemplateAccessLevel.Use);
        // The same grant given twice is stored once.
        await grants.ReplaceGrantsAsync(template.Id, [useGrant, useGrant], "Ayşe");

        Assert.Single(await grants.GetGrantsAsync(template.Id));
        Assert.True(await grants.CanUseAsync(template.Id, user.UserId));
        // A use grant does not allow editing, and a user without a grant may not use the template.
        // The owner may edit without any grant.
        Assert.False(await grants.CanEditAsync(template.Id, user.UserId));
        Assert.False(await grants.CanUseAsync(template.Id, stranger.UserId));
        Assert.True(await grants.CanEditAsync(template.Id, owner.UserId));
    }
}
