/*
 * Tests account creation and sign-in end to end, each on a fresh TestHost. Definitions (a
 * department, a title, a position and a role) are seeded first. A user is then created through the
 * user service, and separate scopes check what the auth and position services see afterwards. The
 * cases cover a trimmed email, a case-sensitive password, sign-in by national id, the primary
 * position made at creation, refusal of inactive accounts, duplicate national ids, unknown role
 * ids, a password change, and the login form validator.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;
using FluentValidation;

namespace Ebys.Tests;

/// <summary>Accounts made through the user service and signed in through the auth service.</summary>
public class UserAndAuthTests
{
    /// <summary>
    /// The department is added directly; the title, position and role go through their services.
    /// The position's id is not returned, yet the first test still expects its name on the
    /// signed-in user.
    /// </summary>
    private static async Task<(Guid DepartmentId, Guid TitleId, Guid RoleId)> SeedDefinitionsAsync(TestHost host)
    {
        using var scope = host.Scope();
        var department = new Department { Name = "İnsan Kaynakları", Code = "IK", CreatedBy = "seed" };
        var uow = scope.Get<IUnitOfWork>();
        await uow.Departments.AddAsync(department);
        await uow.SaveChangesAsync();
        var title = await scope.Get<ITitleService>().CreateAsync(new CreateTitleDto("Şube Müdürü"), "admin");
        await scope.Get<IPositionService>().CreateAsync(new CreatePositionDto("Müdür"), "admin");
        var role = await scope.Get<IRoleService>().CreateAsync(new CreateRoleDto("Yazışma", null, []), "admin");
        return (department.Id, title.Id, role.Id);
    }

    /// <summary>
    /// Every test user has the same name, email and password; only the department, title, roles and
    /// national id vary.
    /// </summary>
    private static CreateUserDto NewUser(Guid departmentId, Guid? titleId, List<Guid> roleIds, string? nationalId = null) =>
        new("Mehmet", "Demir", "mehmet.demir@kurum.gov.tr", "Gizli.123", titleId, departmentId, roleIds, null, "0312 000 00 00", nationalId);

    [Fact]
    public async Task A_created_user_signs_in_with_its_password_and_holds_a_primary_position()
    {
        using var host = new TestHost();
        var (departmentId, titleId, roleId) = await SeedDefinitionsAsync(host);
        UserDto created;
        // Creation and sign-in use different scopes, so the login reads what was saved rather than
        // state held by the first scope's services.
        using (var scope = host.Scope())
            created = await scope.Get<IUserService>().CreateAsync(NewUser(departmentId, titleId, [roleId], "12345678901"), "admin");

        using (var scope = host.Scope())
        {
            var auth = scope.Get<IAuthService>();
            // The email has leading and trailing spaces and still succeeds, so login trims it.
            var result = await auth.LoginAsync(new LoginDto(" mehmet.demir@kurum.gov.tr ", "Gizli.123"));
            Assert.True(result.Success, result.Error);
            Assert.Equal(created.Id, result.User!.Id);
            Assert.Equal(["Yazışma"], result.User.Roles);
            Assert.Equal("Şube Müdürü", result.User.TitleName);
            Assert.Equal("İnsan Kaynakları", result.User.DepartmentName);
            Assert.Equal("Müdür", result.User.PositionName);

            // The password differs only in the case of its first letter and is refused, so the
            // comparison is case-sensitive. A failure carries no user, only the generic message.
            var wrong = await auth.LoginAsync(new LoginDto("mehmet.demir@kurum.gov.tr", "gizli.123"));
            Assert.False(wrong.Success);
            Assert.Null(wrong.User);
            Assert.Equal("Geçersiz e-posta veya şifre.", wrong.Error);

            // Signing in by national id takes no password.
            Assert.True((await auth.LoginByNationalIdAsync("12345678901")).Success);

            // The account got its primary position (in the department, with the role) in the same save.
            var positions = scope.Get<IActivePositionService>();
            // The default position and the single selectable option must be the same assignment,
            // and the role must be linked to it.
            var primary = await positions.ResolveDefaultAsync(created.Id);
            var option = Assert.Single(await positions.GetSelectableAsync(created.Id));
            Assert.Equal(primary, option.UserPositionId);
            Assert.Equal("İnsan Kaynakları", option.DepartmentName);
            Assert.Single(await scope.Get<IUnitOfWork>().UserPositionRoles.FindAsync(x => x.UserPositionId == primary && x.RoleId == roleId));
        }
    }

    [Fact]
    public async Task A_deactivated_user_and_a_second_holder_of_a_national_id_are_refused()
    {
        using var host = new TestHost();
        var (departmentId, titleId, roleId) = await SeedDefinitionsAsync(host);
        using var scope = host.Scope();
        var users = scope.Get<IUserService>();
        var created = await users.CreateAsync(NewUser(departmentId, titleId, [], "12345678901"), "admin");

        // Only the email differs, and the national id is padded with spaces, yet it is still
        // refused as a duplicate, so national ids are compared after trimming.
        var duplicate = NewUser(departmentId, null, []) with { Email = "diger@kurum.gov.tr", NationalId = " 12345678901 " };
        var error = await Assert.ThrowsAsync<InvalidOperationException>(() => users.CreateAsync(duplicate, "admin"));
        Assert.Equal("Bu T.C. Kimlik No zaten tanımlı.", error.Message);
        // Without a national id, an unknown role id alone is enough to refuse creation.
        await Assert.ThrowsAsync<InvalidOperationException>(() => users.CreateAsync(duplicate with { NationalId = null, RoleIds = [Guid.NewGuid()] }, "admin"));

        // The fifth argument sets the user inactive; the role and national id are kept unchanged.
        await users.UpdateAsync(new UpdateUserDto(created.Id, "Mehmet", "Demir", "mehmet.demir@kurum.gov.tr", false, titleId, departmentId, [roleId], null, null, "12345678901"), "admin");
        var auth = scope.Get<IAuthService>();
        Assert.False((await auth.LoginAsync(new LoginDto("mehmet.demir@kurum.gov.tr", "Gizli.123"))).Success);
        // Both sign-in paths refuse the inactive account.
        Assert.False((await auth.LoginByNationalIdAsync("12345678901")).Success);
        // The deactivated user's primary position is suspended, so it no longer acts.
        Assert.Null(await scope.Get<IActivePositionService>().ResolveDefaultAsync(created.Id));
    }

    [Fact]
    public async Task A_changed_password_replaces_the_old_one_and_a_mismatched_confirmation_is_refused()
    {
        using var host = new TestHost();
        // The seeded user starts with the fixed seed password.
        var person = await TestData.AddPersonAsync(host, "Ayşe", "Yılmaz");
        using var scope = host.Scope(person.UserId);
        var users = scope.Get<IUserService>();

        // The confirmation differs only in the case of its first letter, so the match is
        // case-sensitive.
        var mismatch = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            users.ChangePasswordAsync(new ChangeUserPasswordDto(person.UserId, "Yeni.5678", "yeni.5678"), "Ayşe Yılmaz"));
        Assert.Equal("Şifre tekrarı eşleşmiyor.", mismatch.Message);
        await users.ChangePasswordAsync(new ChangeUserPasswordDto(person.UserId, "Yeni.5678", "Yeni.5678"), "Ayşe Yılmaz");

        var auth = scope.Get<IAuthService>();
        // After the change, the seed password no longer works and the new one does.
        Assert.False((await auth.LoginAsync(new LoginDto(person.Email, "Ebys.12345"))).Success);
        Assert.True((await auth.LoginAsync(new LoginDto(person.Email, "Yeni.5678"))).Success);
    }

    [Fact]
    public async Task The_login_form_validator_refuses_an_empty_password_and_a_malformed_email()
    {
        using var host = new TestHost();
        using var scope = host.Scope();
        // The validator is resolved from the container with no signed-in user.
        var validator = scope.Get<IValidator<LoginDto>>();

        // A one-character password passes, so for this input only emptiness is checked.
        Assert.True((await validator.ValidateAsync(new LoginDto("ayse@kurum.gov.tr", "x"))).IsValid);
        var empty = await validator.ValidateAsync(new LoginDto("ayse@kurum.gov.tr", ""));
        Assert.Equal("Şifre zorunludur.", Assert.Single(empty.Errors).ErrorMessage);
        // A malformed email yields exactly one error, on the Email property.
        Assert.Equal(nameof(LoginDto.Email), Assert.Single((await validator.ValidateAsync(new LoginDto("ayse", "x"))).Errors).PropertyName);
    }
}
