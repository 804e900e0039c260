/*
 * Tests that permissions reach a user through roles, held directly or through an active position,
 * and that a granted archive call is audited. SeedAsync creates a person and looks up the
 * catalogue's Archive.Manage permission. SeedArchiveManagerAsync also grants that permission
 * through a directly held role. Each test changes the grant, by saving the role's permissions or
 * by ending the position. It then checks whether creating an archive folder group is refused or
 * allowed.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

public class PermissionAndAuditTests
{
    /// <summary>A user, a department and the catalogue's Archive.Manage permission (granted to nobody yet).</summary>
    internal static async Task<(Guid UserId, Guid DepartmentId, Guid PermissionId)> SeedAsync(TestHost host)
    {
        using var scope = host.Scope();
        var uow = scope.Get<IUnitOfWork>();
        var person = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz", departmentName: "Arşiv Birimi");
        // Assert.Single also proves the seeded catalogue holds exactly one Archive.Manage.
        var permission = Assert.Single(await uow.Permissions.FindAsync(x => x.SystemName == "Archive.Manage"));
        return (person.UserId, person.DepartmentId, permission.Id);
    }

    /// <summary>As SeedAsync, with Archive.Manage given to the user through a role.</summary>
    internal static async Task<(Guid UserId, Guid DepartmentId)> SeedArchiveManagerAsync(TestHost host)
    {
        var (userId, departmentId, permissionId) = await SeedAsync(host);
        using var scope = host.Scope(userId);
        var role = await scope.Get<IRoleService>().CreateAsync(new CreateRoleDto("Arşivci", "Arşiv yöneticisi", [permissionId]), "admin");
        var uow = scope.Get<IUnitOfWork>();
        // The role reaches the user directly through UserRoles, not through a position.
        await uow.UserRoles.AddAsync(new UserRole { UserId = userId, RoleId = role.Id, CreatedBy = "test" });
        await uow.SaveChangesAsync();
        return (userId, departmentId);
    }

    [Fact]
    public async Task A_role_permission_change_is_seen_at_once_and_the_archive_call_is_audited()
    {
        using var host = new TestHost();
        var (userId, departmentId, permissionId) = await SeedAsync(host);
        using var scope = host.Scope(userId);
        var roles = scope.Get<IRoleService>();
        var hierarchy = scope.Get<IArchiveHierarchyService>();
        var audit = scope.Get<IAuditService>();
        // The role starts with no permissions, so the first archive call must be refused.
        var role = await roles.CreateAsync(new CreateRoleDto("Arşivci", "Arşiv yöneticisi", []), "admin");
        var uow = scope.Get<IUnitOfWork>();
        await uow.UserRoles.AddAsync(new UserRole { UserId = userId, RoleId = role.Id, CreatedBy = "test" });
        await uow.SaveChangesAsync();
        var dto = new CreateArchiveFolderGroupDto(departmentId, "G1", "Genel Yazışmalar");

        // The refused call fills the scope's permission cache; saving the role's permissions must drop it.
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => hierarchy.CreateFolderGroupAsync(dto, userId, "Ayşe Yılmaz"));
        await roles.SavePermissionsAsync(role.Id, [permissionId], "admin");
        // The extra argument is the client IP, which the audit entry records.
        var group = await hierarchy.CreateFolderGroupAsync(dto, userId, "Ayşe Yılmaz", "10.0.0.5");

        // The search by action and target id must find exactly one entry, carrying the user, the
        // IP and the target type.
        var found = Assert.Single(await audit.SearchAsync(new AuditQueryDto { Action = "ArchiveFolderGroupCreated", TargetId = group.Id }));
        Assert.Equal(userId, found.UserId);
        Assert.Equal("10.0.0.5", found.IpAddress);
        Assert.Equal("ArchiveFolderGroup", found.TargetType);
        // A random user id and a start time one minute ahead each filter the entry out, showing
        // that both filters apply.
        Assert.Empty(await audit.SearchAsync(new AuditQueryDto { Action = "ArchiveFolderGroupCreated", UserId = Guid.NewGuid() }));
        Assert.Empty(await audit.SearchAsync(new AuditQueryDto { Action = "ArchiveFolderGroupCreated", FromUtc = DateTime.UtcNow.AddMinutes(1) }));

        // Emptying the role's permissions takes effect within the same scope, so a call with a
        // fresh code is refused.
        await roles.SavePermissionsAsync(role.Id, [], "admin");
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => hierarchy.CreateFolderGroupAsync(dto with { Code = "G2" }, userId, "Ayşe Yılmaz"));
    }

    [Fact]
    public async Task Roles_of_an_active_position_grant_permissions_until_the_position_ends()
    {
        using var host = new TestHost();
        var (userId, departmentId, permissionId) = await SeedAsync(host);
        Guid userPositionId;
        using (var scope = host.Scope(userId))
        {
            var role = await scope.Get<IRoleService>().CreateAsync(new CreateRoleDto("Arşivci", "Arşiv yöneticisi", [permissionId]), "admin");
            var uow = scope.Get<IUnitOfWork>();
            var position = new Position { Name = "Arşiv Sorumlusu", CreatedBy = "test" };
            // The role is attached to the holding rather than to the user, so the grant lasts only
            // while the holding counts as active.
            var organizationPosition = new OrganizationPosition { DepartmentId = departmentId, PositionId = position.Id, CreatedBy = "test" };
            var assignment = new UserPosition
            {
                UserId = userId, OrganizationPositionId = organizationPosition.Id, Status = UserPositionStatus.Active,
                IsPrimary = true, StartAtUtc = DateTime.UtcNow.AddDays(-1), CreatedBy = "test"
            };
            await uow.Positions.AddAsync(position);
            await uow.OrganizationPositions.AddAsync(organizationPosition);
            await uow.UserPositions.AddAsync(assignment);
            await uow.UserPositionRoles.AddAsync(new UserPositionRole { UserPositionId = assignment.Id, RoleId = role.Id, CreatedBy = "test" });
            await uow.SaveChangesAsync();
            userPositionId = assignment.Id;

            // While the holding is Active and started a day ago, the call succeeds through the
            // holding's role.
            await scope.Get<IArchiveHierarchyService>().CreateFolderGroupAsync(new CreateArchiveFolderGroupDto(departmentId, "G1", "Genel"), userId, "Ayşe Yılmaz");
        }

        using (var scope = host.Scope(userId))
        {
            var uow = scope.Get<IUnitOfWork>();
            var assignment = (await uow.UserPositions.GetByIdAsync(userPositionId))!;
            // The holding is ended in a separate scope and checked in a third, so the refusal
            // reflects the saved state and not a cached grant.
            assignment.Status = UserPositionStatus.Ended;
            uow.UserPositions.Update(assignment);
            await uow.SaveChangesAsync();
        }

        using (var scope = host.Scope(userId))
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => scope.Get<IArchiveHierarchyService>()
                .CreateFolderGroupAsync(new CreateArchiveFolderGroupDto(departmentId, "G2", "Özel"), userId, "Ayşe Yılmaz"));
    }
}
