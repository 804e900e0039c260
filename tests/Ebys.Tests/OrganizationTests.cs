/*
 * Tests the organisation services together, with one test host per test. It covers the role
 * permission matrix and role rules, titles, positions, and organisation positions with their
 * manager chain, and the choice of the position a user acts in. Data is seeded through
 * TestData.AddPersonAsync or directly through the unit of work, then read back through the
 * services. Each test checks accepted paths and refusals; refusals are asserted as
 * InvalidOperationException, with exact messages where the test names one.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

/// <summary>Roles' permission matrix, titles, positions, organisation positions and the position a user acts in.</summary>
public class OrganizationTests
{
    [Fact]
    public async Task Saved_permissions_read_back_as_granted_cells_of_the_role_matrix()
    {
        using var host = new TestHost();
        await TestData.AddPersonAsync(host, "Ali", "Kaya");
        using var scope = host.Scope();
        var roles = scope.Get<IRoleService>();

        // A new database holds the whole catalogue, so a role can be given any of it.
        var blank = (await roles.GetPermissionMatrixAsync()).Groups;
        // Asked without a role, the matrix lists the seeded catalogue as 29 groups with 109
        // permissions in all, none granted; changing the seeded catalogue changes these counts.
        Assert.Equal((29, 109), (blank.Count, blank.Sum(x => x.Permissions.Count)));
        Assert.DoesNotContain(blank.SelectMany(x => x.Permissions), x => x.IsGranted);
        // The map from SystemName to id lets permissions be picked by name below.
        var catalogue = blank.SelectMany(x => x.Permissions).ToDictionary(x => x.SystemName, x => x.Id);
        var (read, sign, archive) = (catalogue["Document.View"], catalogue["Document.Sign"], catalogue["Archive.Manage"]);

        // The role starts with only Document.View, and its whitespace-only description reads back
        // as null.
        var role = await roles.CreateAsync(new CreateRoleDto("Evrak Memuru", "  ", [read]), "admin");
        // Saving replaces the set rather than adding to it. Only Archive.Manage and Document.Sign
        // remain granted, and the repeated Sign id counts once, giving a PermissionCount of 2.
        await roles.SavePermissionsAsync(role.Id, [sign, archive, sign], "admin");

        var matrix = await roles.GetPermissionMatrixAsync(role.Id);
        // Granted cells come back in catalogue order, which puts the Archive group before the
        // Document group here.
        Assert.Equal(["Archive.Manage", "Document.Sign"], matrix.Groups.SelectMany(x => x.Permissions).Where(x => x.IsGranted).Select(x => x.SystemName));
        var documents = matrix.Groups.Single(x => x.GroupKey == "Document").Permissions;
        // Within the Document group, View comes before ViewAll, which pins the order of
        // permissions inside a group.
        Assert.Equal(["Document.View", "Document.ViewAll"], documents.Take(2).Select(x => x.SystemName));

        var detail = await roles.GetByIdAsync(role.Id);
        Assert.Null(detail.Description);
        Assert.Equal(2, detail.PermissionCount);
        Assert.Equal(2, Assert.Single(await roles.GetAllAsync()).PermissionCount);
        // An unknown permission id is refused, and so is a role name that differs only in case and
        // surrounding spaces.
        await Assert.ThrowsAsync<InvalidOperationException>(() => roles.SavePermissionsAsync(role.Id, [Guid.NewGuid()], "admin"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => roles.CreateAsync(new CreateRoleDto(" evrak memuru ", null, []), "admin"));

        // The user service mirrors the user's role onto the primary position: still one holder.
        await scope.Get<IUserService>().CreateAsync(new CreateUserDto("Ayşe", "Yılmaz", "ayse@kurum.gov.tr", "Ebys.12345", null, null, [role.Id], null, null, null), "admin");
        Assert.Equal(1, (await roles.GetByIdAsync(role.Id)).UserCount);
        Assert.Equal(1, Assert.Single(await roles.GetAllAsync()).UserCount);
        // No permission list at all means no permissions.
        Assert.Equal(0, (await roles.CreateAsync(new CreateRoleDto("Misafir", null, null!), "admin")).PermissionCount);
    }

    [Fact]
    public async Task A_role_held_by_a_position_or_named_as_a_system_role_is_not_deleted()
    {
        using var host = new TestHost();
        var person = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        using var scope = host.Scope();
        var roles = scope.Get<IRoleService>();
        // Three roles are made: one to be held through a position, one carrying a system role
        // name, and one free to delete.
        var held = await roles.CreateAsync(new CreateRoleDto("Kayıt", null, []), "admin");
        var builtIn = await roles.CreateAsync(new CreateRoleDto("Personel", null, []), "admin");
        var spare = await roles.CreateAsync(new CreateRoleDto("Geçici", null, []), "admin");
        var uow = scope.Get<IUnitOfWork>();
        await uow.UserPositionRoles.AddAsync(new UserPositionRole { UserPositionId = person.UserPositionId, RoleId = held.Id, CreatedBy = "seed" });
        await uow.SaveChangesAsync();

        // The held role and the system-named role are refused with distinct messages; only the
        // spare role is removed.
        Assert.Equal("Kullanıcılara atanmış rol silinemez.", (await Assert.ThrowsAsync<InvalidOperationException>(() => roles.DeleteAsync(held.Id, "admin"))).Message);
        Assert.Equal("Sistem rolleri silinemez.", (await Assert.ThrowsAsync<InvalidOperationException>(() => roles.DeleteAsync(builtIn.Id, "admin"))).Message);
        await roles.DeleteAsync(spare.Id, "admin");
        Assert.Equal(["Kayıt", "Personel"], (await roles.GetAllAsync()).Select(x => x.Name));
    }

    [Fact]
    public async Task Organisation_positions_made_from_titles_and_positions_list_with_their_names_and_manager_chain()
    {
        using var host = new TestHost();
        var person = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz", departmentName: "Strateji");
        using var scope = host.Scope(person.UserId);
        var titles = scope.Get<ITitleService>();
        var positions = scope.Get<IPositionService>();
        var seats = scope.Get<IOrganizationPositionService>();

        // Names are trimmed on creation, so the stored title has no surrounding spaces.
        var title = await titles.CreateAsync(new CreateTitleDto("  Daire Başkanı "), "admin");
        var head = await positions.CreateAsync(new CreatePositionDto("Başkan"), "admin");
        var deputy = await positions.CreateAsync(new CreatePositionDto("Başkan Yardımcısı"), "admin");
        Assert.Equal("Daire Başkanı", title.Name);
        Assert.Contains(await titles.GetAllAsync(), x => x.Id == title.Id);
        // Besides the two positions created here, the list holds one already present from seeding,
        // with all three in the order asserted.
        Assert.Equal(["Başkan", "Başkan Yardımcısı", "Uzman"], (await positions.GetAllAsync()).Select(x => x.Name));

        var top = await seats.CreateAsync(new CreateOrganizationPositionDto("SGB-1", "Strateji Daire Başkanı", person.DepartmentId, title.Id, head.Id, null), "admin");
        // The code is trimmed, and the manager is the top seat, so the listing resolves the
        // department, position and manager names.
        var middle = await seats.CreateAsync(new CreateOrganizationPositionDto(" SGB-2 ", "Başkan Yardımcısı", person.DepartmentId, null, deputy.Id, top.Id), "admin");
        var listed = (await seats.GetAllAsync()).Single(x => x.Id == middle.Id);
        Assert.Equal(("SGB-2", "Strateji", "Başkan Yardımcısı", "Strateji Daire Başkanı"), (listed.Code, listed.DepartmentName, listed.PositionName, listed.ManagerPositionName));
        Assert.Equal("Daire Başkanı", top.TitleName);

        // Ayşe's seat reports to the deputy: two levels up reach the head; a third is not defined.
        var uow = scope.Get<IUnitOfWork>();
        var own = (await uow.OrganizationPositions.GetByIdAsync(person.OrganizationPositionId))!;
        // Moving the person's own seat under the middle seat gives the chain own, middle, top.
        own.ManagerOrganizationPositionId = middle.Id;
        uow.OrganizationPositions.Update(own);
        await uow.SaveChangesAsync();
        // With 2 levels the chain is the middle seat then the top seat; 3 levels fail because the
        // top seat has no manager.
        Assert.Equal([middle.Id, top.Id], await seats.ResolveManagerChainAsync(own.Id, 2));
        Assert.Equal("3. seviye amir pozisyonu tanımlı değil.", (await Assert.ThrowsAsync<InvalidOperationException>(() => seats.ResolveManagerChainAsync(own.Id, 3))).Message);

        // Three creations are refused: a title differing only in case, a seat reusing the code
        // saved trimmed as SGB-2, and a seat in a department id that does not exist.
        await Assert.ThrowsAsync<InvalidOperationException>(() => titles.CreateAsync(new CreateTitleDto("daire başkanı"), "admin"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => seats.CreateAsync(new CreateOrganizationPositionDto("SGB-2", "Diğer", person.DepartmentId, null, deputy.Id, null), "admin"));
        await Assert.ThrowsAsync<InvalidOperationException>(() => seats.CreateAsync(new CreateOrganizationPositionDto("SGB-3", "Diğer", Guid.NewGuid(), null, deputy.Id, null), "admin"));
    }

    [Fact]
    public async Task A_user_switches_only_between_own_current_positions()
    {
        using var host = new TestHost();
        var ayse = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        var ali = await TestData.AddPersonAsync(host, "Ali", "Kaya", ayse.DepartmentId);
        Guid extraId, endedId;
        using (var scope = host.Scope())
        {
            var uow = scope.Get<IUnitOfWork>();
            var post = new Position { Name = "Birim Sorumlusu", CreatedBy = "seed" };
            // The extra seat is in the same department. Two Additional holdings of it follow, one
            // Active started two days ago and one Expired started sixty days ago.
            var seat = new OrganizationPosition { Code = "YIS-S", DisplayName = "Yazı İşleri Sorumlusu", DepartmentId = ayse.DepartmentId, PositionId = post.Id, CreatedBy = "seed" };
            UserPosition Holding(UserPositionStatus status, int startedDaysAgo) => new()
            {
                UserId = ayse.UserId, OrganizationPositionId = seat.Id, AssignmentType = UserPositionAssignmentType.Additional,
                Status = status, StartAtUtc = DateTime.UtcNow.AddDays(-startedDaysAgo), CreatedBy = "seed"
            };
            var extra = Holding(UserPositionStatus.Active, 2);
            var ended = Holding(UserPositionStatus.Expired, 60);
            await uow.Positions.AddAsync(post);
            await uow.OrganizationPositions.AddAsync(seat);
            await uow.UserPositions.AddAsync(extra);
            await uow.UserPositions.AddAsync(ended);
            await uow.SaveChangesAsync();
            (extraId, endedId) = (extra.Id, ended.Id);
        }

        using (var scope = host.Scope(ayse.UserId))
        {
            var positions = scope.Get<IActivePositionService>();
            // Only current holdings are selectable: the primary first, then the active extra one;
            // the expired holding is left out.
            Assert.Equal([(ayse.UserPositionId, true), (extraId, false)], (await positions.GetSelectableAsync(ayse.UserId)).Select(x => (x.UserPositionId, x.IsPrimary)));
            Assert.True(await positions.CanSwitchAsync(ayse.UserId, extraId));
            Assert.False(await positions.CanSwitchAsync(ayse.UserId, endedId));
            // Switching is allowed only to the user's own holding, and only while it is current.
            Assert.False(await positions.CanSwitchAsync(ali.UserId, extraId));

            // Resolving with an explicit holding id acts in that seat, and the resulting
            // ContextStamp is 32 characters long.
            var context = (await positions.ResolveAsync(ayse.UserId, ayse.UserId, extraId, null, ""))!;
            Assert.Equal(("Yazı İşleri Sorumlusu", "Birim Sorumlusu", false), (context.OrganizationPositionName, context.PositionName, context.IsPrimary));
            Assert.Equal(32, context.ContextStamp.Length);
            // Without a holding id, resolution falls back to the primary position.
            Assert.Equal(ayse.UserPositionId, (await positions.ResolveAsync(ayse.UserId, ayse.UserId, null, null, "s1"))!.UserPositionId);
            // Acting in someone else's position, or as someone else without a proxy, resolves to nothing.
            Assert.Null(await positions.ResolveAsync(ali.UserId, ali.UserId, extraId, null, "s1"));
            Assert.Null(await positions.ResolveAsync(ali.UserId, ayse.UserId, null, null, "s1"));
        }
    }
}
