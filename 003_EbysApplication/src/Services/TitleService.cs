/*
 * Manages titles the same way PositionService manages positions, with CRUD through the unit of
 * work and each DTO carrying the count of users whose TitleId matches. Names are trimmed, must not
 * be blank and must be unique regardless of case. Before a delete, only user assignments are
 * checked, and a title still assigned to any user cannot be removed.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class TitleService : ITitleService
{
    private readonly IUnitOfWork _uow;

    public TitleService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    public async Task<IEnumerable<TitleDto>> GetAllAsync()
    {
        // All users are loaded once and counted per title in memory; titles come back ordered by
        // name.
        var titles = (await _uow.Titles.GetAllAsync()).OrderBy(x => x.Name).ToList();
        var users = await _uow.Users.GetAllAsync();

        return titles.Select(title => Map(title, users.Count(user => user.TitleId == title.Id))).ToList();
    }

    public async Task<TitleDto?> GetByIdAsync(Guid id)
    {
        var title = await _uow.Titles.GetByIdAsync(id);
        if (title is null)
            return null;

        var users = await _uow.Users.FindAsync(user => user.TitleId == id);
        return Map(title, users.Count());
    }

    public async Task<TitleDto> CreateAsync(CreateTitleDto dto, string createdBy)
    {
        var name = NormalizeName(dto.Name, "Ünvan adı zorunludur.");
        // No id is excluded on create, so every stored title is compared, and a duplicate throws
        // before anything is added.
        await EnsureUniqueAsync(name);

        var title = new Title
        {
            Name = name,
            CreatedBy = createdBy
        };

        await _uow.Titles.AddAsync(title);
        await _uow.SaveChangesAsync();

        return Map(title, 0);
    }

    public async Task<TitleDto> UpdateAsync(UpdateTitleDto dto, string updatedBy)
    {
        var title = await _uow.Titles.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("Ünvan bulunamadı.");

        var name = NormalizeName(dto.Name, "Ünvan adı zorunludur.");
        // Excluding dto.Id lets a title keep its own name, or change only its letter case, without
        // tripping the duplicate check.
        await EnsureUniqueAsync(name, dto.Id);

        title.Name = name;
        title.UpdatedBy = updatedBy;
        _uow.Titles.Update(title);
        await _uow.SaveChangesAsync();

        // Users are counted after the save, so the DTO reflects the stored name and the current
        // assignments.
        var users = await _uow.Users.FindAsync(user => user.TitleId == title.Id);
        return Map(title, users.Count());
    }

    public async Task DeleteAsync(Guid id, string deletedBy)
    {
        var title = await _uow.Titles.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Ünvan bulunamadı.");

        if ((await _uow.Users.FindAsync(user => user.TitleId == id)).Any())
            throw new InvalidOperationException("Kullanıcılara atanmış bir ünvan silinemez.");

        // deletedBy is recorded in UpdatedBy on the entity before the entity goes to Delete.
        title.UpdatedBy = deletedBy;
        _uow.Titles.Delete(title);
        await _uow.SaveChangesAsync();
    }

    private async Task EnsureUniqueAsync(string name, Guid? excludedId = null)
    {
        var existing = await _uow.Titles.GetAllAsync();
        if (existing.Any(title => title.Id != excludedId && string.Equals(title.Name, name, StringComparison.OrdinalIgnoreCase)))
            throw new InvalidOperationException("Aynı adla başka bir ünvan zaten tanımlı.");
    }

    private static TitleDto Map(Title title, int userCount) => new(title.Id, title.Name)
    {
        UserCount = userCount
    };

    /// <summary>
    /// The caller supplies the error text. Null or whitespace-only names throw; any other name is
    /// returned trimmed.
    /// </summary>
    private static string NormalizeName(string name, string requiredMessage)
    {
        var normalized = name?.Trim();
        if (string.IsNullOrWhiteSpace(normalized))
            throw new InvalidOperationException(requiredMessage);

        return normalized;
    }
}
