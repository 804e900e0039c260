/*
 * Checks that content templates are sanitized both when created and when updated. Script tags,
 * event-handler attributes and javascript: links are removed, while ordinary markup and
 * placeholders are kept. Listing the templates returns the same HTML as the update did.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

public class ContentTemplateSanitizingTests
{
    [Fact]
    public async Task A_saved_template_comes_back_without_script_and_event_handlers_but_keeps_its_markup()
    {
        using var host = new TestHost();
        // The user is saved and committed in a separate scope before the acting scope is opened
        // with that user's id.
        var user = new User { FirstName = "Ali", LastName = "Veli", Email = "ali@kurum.gov.tr", CreatedBy = "seed" };
        using (var seed = host.Scope())
        {
            await seed.Get<IUnitOfWork>().Users.AddAsync(user);
            await seed.Get<IUnitOfWork>().SaveChangesAsync();
        }
        using var scope = host.Scope(user.Id);
        var templates = scope.Get<IContentTemplateService>();

        var created = await templates.CreateAsync(new CreateContentTemplateDto("Resmi yazı",
            "<p style=\"text-align:center\">Sayın <b>{Ad}</b></p><script>alert('x')</script><img src=\"x.png\" onerror=\"alert(1)\"><a href=\"javascript:alert(2)\">bağlantı</a>"),
            user.Id, "Ali Veli");
        // The update brings a new external script, so sanitizing has to happen on update as well
        // as on create.
        var updated = await templates.UpdateAsync(new UpdateContentTemplateDto(created.Id, "Resmi yazı", "<table><tr><td>Ek</td></tr></table><script src=\"//kotu.example/x.js\"></script>"),
            user.Id, "Ali Veli");

        var listed = Assert.Single(await templates.GetByUserAsync(user.Id));
        Assert.Equal(updated.HtmlContent, listed.HtmlContent);
        foreach (var html in new[] { created.HtmlContent, updated.HtmlContent })
        {
            // Each forbidden pattern is checked without regard to case, in both the created and
            // the updated HTML.
            Assert.DoesNotContain("<script", html, StringComparison.OrdinalIgnoreCase);
            Assert.DoesNotContain("onerror", html, StringComparison.OrdinalIgnoreCase);
            Assert.DoesNotContain("javascript:", html, StringComparison.OrdinalIgnoreCase);
        }
        Assert.Contains("<b>{Ad}</b>", created.HtmlContent);
        // The inline style survives with a space added after the colon, so the expected text
        // differs from the input.
        Assert.Contains("text-align: center", created.HtmlContent);
        Assert.Contains("<td>Ek</td>", updated.HtmlContent);
    }
}
