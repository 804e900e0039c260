/*
 * Tests user proxies, where one user hands their position to another for a period. The proxies are
 * driven both through IUserProxyService and through the MediatR commands, queries and validators a
 * host sends. SeedAsync creates four people: three share a department, and the fourth, in another
 * department, is stored as the approver under a system setting. The first person also gets a
 * title. A new proxy starts unapproved, with an approval document awaiting the approver's
 * signature, and only becomes active once approved. The tests cover the refusal rules, deletion,
 * list filtering, sorting and paging, and validator checks.
 */
using System.Security.Claims;
using Ebys.Application.Common.Wrappers;
using Ebys.Application.DTOs;
using Ebys.Application.InterfaceAdapters.Requests;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;
using FluentValidation;
using MediatR;

namespace Ebys.Tests;

/// <summary>Proxies through the service and through the MediatR requests a host sends.</summary>
public class UserProxyTests
{
    /// <summary>
    /// The four seeded people; Rana is the approver when one is configured.
    /// </summary>
    private sealed record Org(TestData.Person Ayse, TestData.Person Burak, TestData.Person Cem, TestData.Person Rana);

    [Fact]
    public async Task An_approved_proxy_is_active_for_the_delegatee_with_the_delegators_position()
    {
        using var host = new TestHost();
        var org = await SeedAsync(host);
        using var scope = host.Scope(org.Ayse.UserId);
        var proxies = scope.Get<IUserProxyService>();

        // The service is given local times, while the MediatR tests below use UTC.
        var created = await proxies.CreateAsync(new UserProxyCreateDto(org.Burak.UserId, DateTime.Now, DateTime.Now.AddDays(3), "Yıllık izin", InboxAccessType.All), org.Ayse.UserId, "Ayşe Yılmaz");
        // Not yet active, because it is still awaiting approval.
        Assert.Empty(await proxies.GetActiveProxiesForDelegateeAsync(org.Burak.UserId));
        var uow = scope.Get<IUnitOfWork>();
        var letter = await uow.Documents.GetByIdAsync(created.ApprovalDocumentId!.Value);
        Assert.Equal(DocumentStatus.PendingApproval, letter!.Status);
        // The only signatory of the approval document is the configured approver.
        Assert.Equal(org.Rana.UserId, Assert.Single(await uow.DocumentSignatories.FindAsync(x => x.DocumentId == letter.Id)).UserId);

        await proxies.ApproveAsync(created.Id, "Rana Kaya");

        var active = Assert.Single(await proxies.GetActiveProxiesForDelegateeAsync(org.Burak.UserId));
        // The active proxy carries the delegator's primary position.
        Assert.Equal((org.Ayse.UserId, "Ayşe Yılmaz", org.Ayse.UserPositionId), (active.DelegatorUserId, active.DelegatorDisplayName, active.DelegatedUserPositionId));
    }

    [Fact]
    public async Task Proxy_requests_that_break_a_rule_are_refused()
    {
        using var host = new TestHost();
        // No approver is stored yet.
        var org = await SeedAsync(host, withResponsible: false);
        using var scope = host.Scope(org.Ayse.UserId);
        var proxies = scope.Get<IUserProxyService>();
        var now = DateTime.Now;
        Task<UserProxyListDto> Create(Guid to, DateTime start, DateTime end) =>
            proxies.CreateAsync(new UserProxyCreateDto(to, start, end, "İzin", InboxAccessType.PostDelegation), org.Ayse.UserId, "Ayşe Yılmaz");

        // This is refused only because no approver is configured; from the next line on, each
        // refusal comes from a proxy rule.
        await Assert.ThrowsAsync<InvalidOperationException>(() => Create(org.Burak.UserId, now, now.AddDays(1)));
        await AddResponsibleAsync(host, org.Rana.UserId);
        // A user cannot delegate to themselves.
        await Assert.ThrowsAsync<InvalidOperationException>(() => Create(org.Ayse.UserId, now, now.AddDays(1)));
        // An end before the start is refused.
        await Assert.ThrowsAsync<InvalidOperationException>(() => Create(org.Burak.UserId, now.AddDays(2), now.AddDays(1)));
        // A start a day in the past is refused, while a start at the current moment is accepted
        // below.
        await Assert.ThrowsAsync<InvalidOperationException>(() => Create(org.Burak.UserId, now.AddDays(-1), now.AddDays(1)));
        // A pending proxy from day 1 to day 3.
        var pending = await Create(org.Burak.UserId, now.AddDays(1), now.AddDays(3));
        // Days 2 to 4 overlap the delegator's pending proxy, even though it goes to another
        // delegatee, so the service also counts unapproved proxies.
        await Assert.ThrowsAsync<InvalidOperationException>(() => Create(org.Cem.UserId, now.AddDays(2), now.AddDays(4)));
        // Twelve hours from now ends before day 1, so there is no overlap.
        var active = await Create(org.Cem.UserId, now, now.AddHours(12));
        await proxies.ApproveAsync(active.Id, "Rana Kaya");

        // A proxy cannot be approved twice, nor can an approved one be cancelled.
        await Assert.ThrowsAsync<InvalidOperationException>(() => proxies.ApproveAsync(active.Id, "Rana Kaya"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => proxies.CancelAsync(active.Id, org.Ayse.UserId, "Ayşe Yılmaz"));
        // Only the delegator may cancel, and anyone else gets UnauthorizedAccessException rather
        // than InvalidOperationException.
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => proxies.CancelAsync(pending.Id, org.Burak.UserId, "Burak Demir"));
        await proxies.CancelAsync(pending.Id, org.Ayse.UserId, "Ayşe Yılmaz");

        // A fresh scope reads the saved state: the cancelled proxy's document is marked Cancelled,
        // its row is gone, and only the approved proxy remains.
        using var check = host.Scope();
        var uow = check.Get<IUnitOfWork>();
        Assert.Equal(DocumentStatus.Cancelled, (await uow.Documents.GetByIdAsync(pending.ApprovalDocumentId!.Value))!.Status);
        Assert.Equal([active.Id], (await uow.UserProxies.GetAllAsync()).Select(x => x.Id));
    }

    [Fact]
    public async Task Proxy_commands_sent_through_mediatr_create_approve_and_delete_the_active_context()
    {
        using var host = new TestHost();
        var org = await SeedAsync(host);
        // The start is an hour in the past, so the proxy is in force as soon as it is approved.
        var start = DateTime.UtcNow.AddHours(-1);
        Guid proxyId;
        using (var ayse = host.Scope(org.Ayse.UserId))
        {
            var created = await ayse.Get<ISender>().Send(Command(org.Ayse, org.Burak.UserId, start, start.AddDays(2), ayse.Get<ClaimsPrincipal>()));
            Assert.Equal(("Ayşe Yılmaz", "Burak Demir", false), (created.DelegatorUserName, created.DelegateeUserName, created.IsApproved));
            proxyId = created.Id;
        }
        using var scope = host.Scope(org.Rana.UserId);
        var mediator = scope.Get<IMediator>();
        var query = new GetActiveProxyContextQuery(org.Burak.UserId, null);
        // No context exists before approval.
        Assert.Null(await mediator.Send(query));

        // The approver's principal is recorded as ApprovedByUserId, as checked below.
        await mediator.Send(new ApproveUserProxyCommand(proxyId, scope.Get<ClaimsPrincipal>()));

        var context = await mediator.Send(query);
        // The title seeded for the delegator appears in the context.
        Assert.Equal((proxyId, org.Ayse.UserId, "Ayşe Yılmaz", "Şef"), (context!.ProxyId, context.DelegatorUserId, context.DelegatorDisplayName, context.DelegatorTitle));
        var stored = await mediator.Send(new GetUserProxyByIdQuery(proxyId));
        Assert.Equal((org.Rana.UserId, org.Ayse.UserPositionId), (stored!.ApprovedByUserId, stored.DelegatedUserPositionId));

        await mediator.Send(new DeleteUserProxyCommand(proxyId, scope.Get<ClaimsPrincipal>()));

        Assert.Null(await mediator.Send(query));
        Assert.Null(await mediator.Send(new GetUserProxyByIdQuery(proxyId)));
        // The list still shows the deleted proxy, as inactive.
        Assert.False(Assert.Single((await mediator.Send(new GetProxiesGivenPagedQuery(org.Ayse.UserId))).Items).IsActive);
    }

    [Fact]
    public async Task Proxy_lists_are_filtered_sorted_and_paged_over_the_related_users()
    {
        using var host = new TestHost();
        var org = await SeedAsync(host);
        // Midnight UTC keeps the stored start dates exactly comparable.
        var day = DateTime.UtcNow.Date;
        using var scope = host.Scope(org.Ayse.UserId);
        var sender = scope.Get<ISender>();
        var user = scope.Get<ClaimsPrincipal>();
        await sender.Send(Command(org.Ayse, org.Burak.UserId, day.AddDays(1), day.AddDays(3), user));
        await sender.Send(Command(org.Ayse, org.Burak.UserId, day.AddDays(10), day.AddDays(12), user));
        await sender.Send(Command(org.Ayse, org.Cem.UserId, day.AddDays(20), day.AddDays(21), user));
        // The fourth proxy goes from Cem to Burak, but is sent under Ayse's principal.
        await sender.Send(Command(org.Cem, org.Burak.UserId, day.AddDays(5), day.AddDays(6), user));

        // The filter on the delegatee name keeps Ayse's two proxies to Burak and drops the one to
        // Cem. Sorting by start date descending with a page size of 1 puts day 10 on page 1, with
        // 2 rows over 2 pages.
        var page = await sender.Send(new GetProxiesGivenPagedQuery(org.Ayse.UserId,
            new FilterCondition("DelegateeUser.FullName", "Demir"), new SortDescriptor("StartDate", "desc"), PageNumber: 1, PageSize: 1, UsePagination: true));

        Assert.Equal((2, 2), (page.TotalCount, page.TotalPages));
        var row = Assert.Single(page.Items);
        Assert.Equal((day.AddDays(10), "Ayşe Yılmaz", "Burak Demir"), (row.StartDate, row.DelegatorName, row.DelegateeDisplayName));

        // On Burak's side there are three proxies: day 1 and day 10 from Ayse and day 5 from Cem,
        // in ascending order.
        var burakSide = await sender.Send(new GetUserProxiesSortedQuery(org.Burak.UserId, "StartDate", "asc"));
        Assert.Equal([day.AddDays(1), day.AddDays(5), day.AddDays(10)], burakSide.Select(x => x.StartDate));
        Assert.Equal(["Ayşe Yılmaz", "Cem Kaya", "Ayşe Yılmaz"], burakSide.Select(x => x.DelegatorName));
    }

    [Fact]
    public async Task Proxy_request_validators_refuse_an_overlap_with_an_approved_proxy_and_bad_paging()
    {
        using var host = new TestHost();
        var org = await SeedAsync(host);
        var start = DateTime.UtcNow.Date.AddDays(1);
        using var scope = host.Scope(org.Ayse.UserId);
        var user = scope.Get<ClaimsPrincipal>();
        var sender = scope.Get<ISender>();
        var validator = scope.Get<IValidator<CreateUserProxyCommand>>();
        var proxy = await sender.Send(Command(org.Ayse, org.Burak.UserId, start, start.AddDays(5), user));
        // The reverse proxy starts on day 5, the day the first one ends.
        var reverse = Command(org.Burak, org.Ayse.UserId, start.AddDays(5), start.AddDays(8), user);
        Assert.True((await validator.ValidateAsync(reverse)).IsValid); // the proxy is not approved yet

        await sender.Send(new ApproveUserProxyCommand(proxy.Id, user));

        // Once the first proxy is approved, the shared day 5 counts as an overlap, while a start
        // on day 6 is accepted, so end dates are inclusive.
        var refused = await validator.ValidateAsync(reverse);
        Assert.Equal("Bu tarih aralığında kullanıcının zaten aktif bir vekâleti var.", Assert.Single(refused.Errors).ErrorMessage);
        Assert.True((await validator.ValidateAsync(reverse with { StartDate = start.AddDays(6) })).IsValid);
        // A page size of 0 is invalid.
        Assert.False((await scope.Get<IValidator<GetProxiesGivenPagedQuery>>().ValidateAsync(new GetProxiesGivenPagedQuery(org.Ayse.UserId, PageSize: 0))).IsValid);
        // Sorting by Reason is refused, while StartDate is accepted.
        Assert.False((await scope.Get<IValidator<GetUserProxiesSortedQuery>>().ValidateAsync(new GetUserProxiesSortedQuery(org.Ayse.UserId, "Reason", "asc"))).IsValid);
    }

    /// <summary>
    /// Every command uses the delegator's primary position, a fixed reason and full inbox access.
    /// </summary>
    private static CreateUserProxyCommand Command(TestData.Person from, Guid to, DateTime start, DateTime end, ClaimsPrincipal user) =>
        new(from.UserId, to, from.UserPositionId, start, end, "Görev", InboxAccessType.All, null, user);

    /// <summary>Ayşe (Şef), Burak, Cem; Rana approves proxies unless withResponsible is false.</summary>
    private static async Task<Org> SeedAsync(TestHost host, bool withResponsible = true)
    {
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var org = new Org(ayse,
            await TestData.AddPersonAsync(host, "Burak", "Demir", ayse.DepartmentId),
            await TestData.AddPersonAsync(host, "Cem", "Kaya", ayse.DepartmentId),
            await TestData.AddPersonAsync(host, "Rana", "Kaya", departmentName: "İnsan Kaynakları"));
        using var scope = host.Scope();
        var uow = scope.Get<IUnitOfWork>();
        var title = new Title { Name = "Şef", CreatedBy = "seed" };
        await uow.Titles.AddAsync(title);
        (await uow.Users.GetByIdAsync(ayse.UserId))!.TitleId = title.Id;
        await uow.SaveChangesAsync();
        if (withResponsible)
            await AddResponsibleAsync(host, org.Rana.UserId);
        return org;
    }

    private static async Task AddResponsibleAsync(TestHost host, Guid userId)
    {
        using var scope = host.Scope();
        var uow = scope.Get<IUnitOfWork>();
        // The approver is stored as a system setting under this key; without it, proxy creation is
        // refused in the rule test.
        await uow.SystemSettings.AddAsync(new SystemSetting { Key = "ProxyResponsibleUserId", Value = userId.ToString(), CreatedBy = "seed" });
        await uow.SaveChangesAsync();
    }
}
