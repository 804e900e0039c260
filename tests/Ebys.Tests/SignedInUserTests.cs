/*
 * Each test builds a fresh TestHost and seeds one organisation, then saves drafts through the
 * document service in scopes opened as a given user with extra claims. Every helper opens and
 * disposes its own scope, so each save, load and check sees only what earlier scopes committed.
 * The tests cover numbering from the prefix counter, a position claim that chooses the owner
 * position and the template grants that apply, a proxy claim that works only while its proxy is
 * approved, in date and not deleted, and the refusal of a save with no signed-in user or with
 * someone else's position.
 */
using System.Security.Claims;
using Ebys.Application.DTOs;
using Ebys.Application.InterfaceAdapters.Requests;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using Ebys.Infrastructure.Persistence;
using MediatR;

namespace Ebys.Tests;

/// <summary>The signed-in user as document and template jobs see it; the number counter.</summary>
public class SignedInUserTests
{
    /// <summary>
    /// Ids from SeedAsync: Ayşe (A) with her primary and additional user positions, Burak (B), Rana
    /// (Responsible), and the Strateji department.
    /// </summary>
    private sealed record Org(Guid A, Guid APrimary, Guid AExtra, Guid B, Guid Responsible, Guid Strategy);

    [Fact]
    public async Task Drafts_take_consecutive_numbers_from_the_counter_of_their_prefix()
    {
        using var host = new TestHost();
        var org = await SeedAsync(host);
        var year = DateTime.UtcNow.Year;
        using (var scope = host.Scope())
        {
            var context = scope.Get<EbysDbContext>();
            // Starting the DS counter of this year at 41 means the next internal draft raises it
            // to 42, which is padded to five digits as "00042"; the second save makes it 43.
            context.DocumentNumberCounters.Add(new DocumentNumberCounter { Year = year, Prefix = "DS", CurrentValue = 41 });
            await context.SaveChangesAsync();
        }

        var first = await SaveDraftAsync(host, org.A);
        var second = await SaveDraftAsync(host, org.A);
        // No counter row exists for the prefix this draft is expected to get, so its number starts
        // at 00001.
        var approval = await SaveDraftAsync(host, org.A, DocumentType.Approval);

        Assert.Equal($"DS-{year}-00042", first.DocumentNumber);
        Assert.Equal($"DS-{year}-00043", second.DocumentNumber);
        Assert.Equal($"OL-{year}-00001", approval.DocumentNumber);
    }

    [Fact]
    public async Task Position_claim_decides_the_position_that_drafts_and_template_grants_see()
    {
        using var host = new TestHost();
        var org = await SeedAsync(host);
        // Names Ayşe's additional Strateji position; without it her primary Bilgi İşlem position
        // is used, as the first assertion shows.
        var positionClaim = new Claim(EbysClaimTypes.UserPositionId, org.AExtra.ToString());

        var byDefault = await LoadAsync(host, await SaveDraftAsync(host, org.A));
        var chosen = await LoadAsync(host, await SaveDraftAsync(host, org.A, claims: positionClaim));

        Assert.Equal(org.APrimary, byDefault.OwnerUserPositionId);
        Assert.Equal(org.AExtra, chosen.OwnerUserPositionId);
        Assert.Equal("Strateji Müdürü", chosen.OwnerPositionSnapshot);
        Assert.Equal("Strateji", chosen.OwnerDepartmentSnapshot);
        Assert.Equal("Ayşe Yılmaz", chosen.CreatedByActorFullName);

        // A template granted to the Strateji department is usable only in the position there.
        var template = new FormTemplate { Name = "İzin", OwnerUserId = org.Responsible };
        using (var scope = host.Scope())
        {
            var uow = scope.Get<IUnitOfWork>();
            await uow.FormTemplates.AddAsync(template);
            await uow.FormTemplateAccessGrants.AddAsync(new FormTemplateAccessGrant
            {
                FormTemplateId = template.Id, PrincipalType = FormTemplatePrincipalType.Department, PrincipalId = org.Strategy
            });
            await uow.SaveChangesAsync();
        }
        // The user id passed to CanUseAsync is the same in both scopes; only the position claim
        // differs, so the grant is matched against the position taken from the scope's claims.
        using (var scope = host.Scope(org.A))
            Assert.False(await scope.Get<ITemplateAuthorizationService>().CanUseAsync(template.Id, org.A));
        using (var scope = host.Scope(org.A, positionClaim))
            Assert.True(await scope.Get<ITemplateAuthorizationService>().CanUseAsync(template.Id, org.A));
    }

    [Fact]
    public async Task Proxy_claim_acts_for_the_delegator_once_the_proxy_is_approved()
    {
        using var host = new TestHost();
        var org = await SeedAsync(host);
        Guid proxyId;
        // Ayşe delegates to Burak for three days with access to the whole inbox; the proxy is not
        // approved yet.
        using (var scope = host.Scope(org.A))
            proxyId = (await scope.Get<IUserProxyService>().CreateAsync(
                new UserProxyCreateDto(org.B, DateTime.Now, DateTime.Now.AddDays(3), "Yıllık izin", InboxAccessType.All),
                org.A, "Ayşe Yılmaz")).Id;
        var proxyClaim = new Claim(EbysClaimTypes.ProxyId, proxyId.ToString());

        // Before approval the proxy claim is refused, even though Burak saves for Ayşe as owner.
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => SaveDraftAsync(host, org.B, owner: org.A, claims: proxyClaim));

        // Rana can approve because SeedAsync stored her id under ProxyResponsibleUserId.
        using (var scope = host.Scope(org.Responsible))
            await scope.Get<IUserProxyService>().ApproveAsync(proxyId, "Rana Kaya");
        // Burak saves with Ayşe as owner, so the owner position is Ayşe's primary while the
        // recorded actor is Burak.
        var draft = await LoadAsync(host, await SaveDraftAsync(host, org.B, owner: org.A, claims: proxyClaim));

        Assert.Equal(org.APrimary, draft.OwnerUserPositionId);
        Assert.Equal(org.B, draft.CreatedByActorUserId);
        Assert.Equal("Burak Demir", draft.CreatedByActorFullName);

        // The proxy's dates are local time (CI runs this under Europe/Istanbul too): once its end has passed, the claim is refused.
        using (var scope = host.Scope())
        {
            var uow = scope.Get<IUnitOfWork>();
            (await uow.UserProxies.GetByIdAsync(proxyId))!.EndDate = DateTime.Now.AddMinutes(-30);
            await uow.SaveChangesAsync();
        }
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => SaveDraftAsync(host, org.B, owner: org.A, claims: proxyClaim));

        // A proxy deleted while its dates are still open no longer acts for the delegator.
        using (var scope = host.Scope(org.A))
        {
            var uow = scope.Get<IUnitOfWork>();
            (await uow.UserProxies.GetByIdAsync(proxyId))!.EndDate = DateTime.Now.AddDays(1);
            await uow.SaveChangesAsync();
            await scope.Get<IMediator>().Send(new DeleteUserProxyCommand(proxyId, scope.Get<ClaimsPrincipal>()));
            Assert.Empty(await scope.Get<IUserProxyService>().GetActiveProxiesForDelegateeAsync(org.B));
            Assert.False((await scope.Get<IUserProxyService>().GetMyDelegationsAsync(org.A)).Single(x => x.Id == proxyId).IsActive);
            // Resolving Burak acting for Ayşe's primary position through the deleted proxy yields
            // no position.
            Assert.Null(await scope.Get<IActivePositionService>().ResolveAsync(org.B, org.A, org.APrimary, proxyId, null));
        }
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => SaveDraftAsync(host, org.B, owner: org.A, claims: proxyClaim));
    }

    [Fact]
    public async Task No_signed_in_user_and_a_position_of_someone_else_are_refused()
    {
        using var host = new TestHost();
        var org = await SeedAsync(host);

        // The scope has no signed-in user, so the save fails although a user id is passed to it.
        using (var scope = host.Scope())
            await Assert.ThrowsAsync<InvalidOperationException>(() =>
                scope.Get<IDocumentService>().SaveDraftAsync(Draft(DocumentType.Internal), org.A, "anonim"));
        // Burak claims Ayşe's primary position, which he does not hold.
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() =>
            SaveDraftAsync(host, org.B, claims: new Claim(EbysClaimTypes.UserPositionId, org.APrimary.ToString())));

        using var check = host.Scope();
        // Neither refused save may leave a document behind.
        Assert.Empty(await check.Get<IUnitOfWork>().Documents.GetAllAsync());
    }

    private static CreateDocumentDto Draft(DocumentType type) =>
        new(type, ConfidentialityLevel.Normal, "Standart", "Başlık", "Konu", null!, "<p>Metin</p>", []);

    /// <summary>
    /// Opens a scope as the given user with the given claims; the owner defaults to that same user.
    /// </summary>
    private static async Task<DocumentDto> SaveDraftAsync(
        TestHost host, Guid userId, DocumentType type = DocumentType.Internal, Guid? owner = null, params Claim[] claims)
    {
        using var scope = host.Scope(userId, claims);
        return await scope.Get<IDocumentService>().SaveDraftAsync(Draft(type), owner ?? userId, "test");
    }

    private static async Task<Document> LoadAsync(TestHost host, DocumentDto saved)
    {
        using var scope = host.Scope();
        // Reads the stored entity in a new scope, so the assertions see the snapshot and actor
        // fields as saved.
        return (await scope.Get<IUnitOfWork>().Documents.GetByIdAsync(saved.Id))!;
    }

    /// <summary>Ayşe: Bilgi İşlem (primary) and Strateji (additional); Rana approves proxies.</summary>
    private static async Task<Org> SeedAsync(TestHost host)
    {
        using var scope = host.Scope();
        var uow = scope.Get<IUnitOfWork>();
        var it = new Department { Name = "Bilgi İşlem" };
        var strategy = new Department { Name = "Strateji" };
        var title = new Title { Name = "Müdür" };
        var post = new Position { Name = "Müdür" };
        // Both organisation positions share one title and one position and differ only by
        // department.
        var itHead = new OrganizationPosition { Code = "BIM", DisplayName = "Bilgi İşlem Müdürü", DepartmentId = it.Id, TitleId = title.Id, PositionId = post.Id };
        var strategyHead = new OrganizationPosition { Code = "SGM", DisplayName = "Strateji Müdürü", DepartmentId = strategy.Id, TitleId = title.Id, PositionId = post.Id };
        // Every user's department is Bilgi İşlem, including Burak and Rana, who hold no user
        // position.
        User Person(string first, string last) => new() { FirstName = first, LastName = last, Email = $"{first}@ebys.test", DepartmentId = it.Id };
        var a = Person("Ayşe", "Yılmaz");
        var b = Person("Burak", "Demir");
        var r = Person("Rana", "Kaya");
        // Active assignments that started ten days ago, so they are current when the tests run.
        UserPosition Holds(User user, OrganizationPosition at, bool primary) => new()
        {
            UserId = user.Id, OrganizationPositionId = at.Id, IsPrimary = primary, Status = UserPositionStatus.Active,
            AssignmentType = primary ? UserPositionAssignmentType.Primary : UserPositionAssignmentType.Additional,
            StartAtUtc = DateTime.UtcNow.AddDays(-10)
        };
        var aPrimary = Holds(a, itHead, true);
        var aExtra = Holds(a, strategyHead, false);

        await uow.Departments.AddAsync(it);
        await uow.Departments.AddAsync(strategy);
        await uow.Titles.AddAsync(title);
        await uow.Positions.AddAsync(post);
        await uow.OrganizationPositions.AddAsync(itHead);
        await uow.OrganizationPositions.AddAsync(strategyHead);
        foreach (var user in new[] { a, b, r })
            await uow.Users.AddAsync(user);
        await uow.UserPositions.AddAsync(aPrimary);
        await uow.UserPositions.AddAsync(aExtra);
        // Names Rana as the user who approves proxies.
        await uow.SystemSettings.AddAsync(new SystemSetting { Key = "ProxyResponsibleUserId", Value = r.Id.ToString() });
        await uow.SaveChangesAsync();
        return new Org(a.Id, aPrimary.Id, aExtra.Id, b.Id, r.Id, strategy.Id);
    }
}
