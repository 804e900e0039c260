/*
 * Creates, reads, updates and deletes positions through the unit of work, attaching to each result
 * the number of users whose PositionId points at it. Create and update both trim the name and
 * reject blank names or case-insensitive duplicates before saving. Delete refuses while any user
 * or organization position still references the position. Failures surface as
 * InvalidOperationException with a user-facing message.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class PositionService : IPositionService
{
    private readonly IUnitOfWork _uow;

    public PositionService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    /// <summary>
    /// Users are loaded once and counted per position in memory, so the work grows with positions
    /// times users; positions are sorted by name.
    /// </summary>
    public async Task<IEnumerable<PositionDto>> GetAllAsync()
    {
        var positions = (await _uow.Positions.GetAllAsync()).OrderBy(x => x.Name).ToList();
        var users = await _uow.Users.GetAllAsync();

        return positions.Select(position => Map(position, users.Count(user => user.PositionId == position.Id))).ToList();
    }

    public async Task<PositionDto?> GetByIdAsync(Guid id)
    {
        var position = await _uow.Positions.GetByIdAsync(id);
        if (position is null)
            return null;

        var users = await _uow.Users.FindAsync(user => user.PositionId == id);
        return Map(position, users.Count());
    }

    public async Task<PositionDto> CreateAsync(CreatePositionDto dto, string createdBy)
    {
        var name = NormalizeName(dto.Name);
        await EnsureUniqueAsync(name);

        var position = new Position
        {
            Name = name,
            CreatedBy = createdBy
        };

        await _uow.Positions.AddAsync(position);
        await _uow.SaveChangesAsync();

        // A position saved just now can have no users yet, so the count is 0 without a query.
        return Map(position, 0);
    }

    public async Task<PositionDto> UpdateAsync(UpdatePositionDto dto, string updatedBy)
    {
        var position = await _uow.Positions.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("Pozisyon bulunamadı.");

        var name = NormalizeName(dto.Name);
        // Passing dto.Id keeps the position's own stored name from counting as a duplicate, so
        // renaming "Clerk" to "clerk" succeeds.
        await EnsureUniqueAsync(name, dto.Id);

        position.Name = name;
        position.UpdatedBy = updatedBy;
        _uow.Positions.Update(position);
        await _uow.SaveChangesAsync();

        // Counted after the save, so the returned DTO carries the new name and the current user
        // total.
        var users = await _uow.Users.FindAsync(user => user.PositionId == position.Id);
        return Map(position, users.Count());
    }

    public async Task DeleteAsync(Guid id, string deletedBy)
    {
        var position = await _uow.Positions.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Pozisyon bulunamadı.");

        var users = await _uow.Users.FindAsync(user => user.PositionId == id);
        if (users.Any())
            throw new InvalidOperationException("Kullanıcılara atanmış bir pozisyon silinemez.");

        var organizationPositions = await _uow.OrganizationPositions.FindAsync(item => item.PositionId == id);
        if (organizationPositions.Any())
            throw new InvalidOperationException("Organizasyon pozisyonlarında kullanılan bir pozisyon silinemez.");

        // deletedBy is written to UpdatedBy on the entity before the entity is handed to Delete
        // and saved.
        position.UpdatedBy = deletedBy;
        _uow.Positions.Delete(position);
        await _uow.SaveChangesAsync();
    }

    private async Task EnsureUniqueAsync(string name, Guid? excludedId = null)
    {
        var existing = await _uow.Positions.GetAllAsync();
        // On create, excludedId is null, which never equals a Guid, so every existing position is
        // compared.
        if (existing.Any(position => position.Id != excludedId && string.Equals(position.Name, name, StringComparison.OrdinalIgnoreCase)))
            throw new InvalidOperationException("Aynı adla başka bir pozisyon zaten tanımlı.");
    }

    private static PositionDto Map(Position position, int userCount) => new(position.Id, position.Name)
    {
        UserCount = userCount
    };

    private static string NormalizeName(string name)
    {
        // The null-conditional turns a null name into null, which then fails the check below. For
        // example, "  Clerk " becomes "Clerk", and "   " throws.
        var normalized = name?.Trim();
        if (string.IsNullOrWhiteSpace(normalized))
            throw new InvalidOperationException("Pozisyon adı zorunludur.");

        return normalized;
    }
}
