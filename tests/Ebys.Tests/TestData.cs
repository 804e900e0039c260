/*
 * Seeds one user with everything needed to act as them: a new department if none is given, a
 * position, an organization position in that department, and an active primary assignment linking
 * the user to it. All of this is written through the unit of work inside a short-lived scope of
 * the host. The returned Person holds the ids that tests later pass to host.Scope and to the
 * services.
 */
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Tests;

/// <summary>Seeds the people the jobs act as: a user holding an active primary position in a department.</summary>
public static class TestData
{
    /// <summary>
    /// Ids of the seeded rows, plus the lower-cased email the user signs in with.
    /// </summary>
    public sealed record Person(Guid UserId, Guid DepartmentId, Guid UserPositionId, Guid OrganizationPositionId, string Email);

    /// <summary>Adds the user (password "Ebys.12345") with a primary position in the department (a new one named departmentName when departmentId is null).</summary>
    public static async Task<Person> AddPersonAsync(TestHost host, string firstName, string lastName, Guid? departmentId = null, string departmentName = "Yazı İşleri")
    {
        using var scope = host.Scope();
        var uow = scope.Get<IUnitOfWork>();
        if (departmentId is null)
        {
            // The code is the first three characters of the name in upper case, so departmentName
            // needs at least three characters or the range slice throws.
            var department = new Department { Name = departmentName, Code = departmentName[..3].ToUpperInvariant(), CreatedBy = "seed" };
            await uow.Departments.AddAsync(department);
            departmentId = department.Id;
        }
        var email = $"{firstName}.{lastName}@kurum.gov.tr".ToLowerInvariant();
        var user = new User
        {
            FirstName = firstName, LastName = lastName, Email = email, DepartmentId = departmentId, IsActive = true,
            PasswordHash = BCrypt.Net.BCrypt.HashPassword("Ebys.12345"), CreatedBy = "seed"
        };
        var post = new Position { Name = "Uzman", CreatedBy = "seed" };
        // The seat code is the first eight characters of "P" followed by the user's id in N
        // format, so it is "P" plus seven hex digits.
        var seat = new OrganizationPosition { Code = $"P{user.Id:N}"[..8], DisplayName = $"{firstName} Uzman", DepartmentId = departmentId.Value, PositionId = post.Id, CreatedBy = "seed" };
        // StartAtUtc is thirty days in the past, so the assignment is already in force when a test
        // runs.
        var holds = new UserPosition
        {
            UserId = user.Id, OrganizationPositionId = seat.Id, IsPrimary = true, Status = UserPositionStatus.Active,
            AssignmentType = UserPositionAssignmentType.Primary, StartAtUtc = DateTime.UtcNow.AddDays(-30), CreatedBy = "seed"
        };
        await uow.Users.AddAsync(user);
        await uow.Positions.AddAsync(post);
        await uow.OrganizationPositions.AddAsync(seat);
        await uow.UserPositions.AddAsync(holds);
        // This single save persists the user, position, seat and assignment together.
        await uow.SaveChangesAsync();
        return new Person(user.Id, departmentId.Value, holds.Id, seat.Id, email);
    }
}
