/*
 * Maps archive location records between request DTOs, entities and ArchiveLocationDto through the
 * unit of work. Create and update both pass the optional text fields through Normalize and save at
 * once. Delete refuses while any document still references the location.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class ArchiveLocationService : IArchiveLocationService
{
    private readonly IUnitOfWork _uow;

    public ArchiveLocationService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    /// <summary>
    /// Loads every location and sorts in memory by Name, then Building; under the default string
    /// comparer a null Building sorts before any text.
    /// </summary>
    public async Task<IReadOnlyList<ArchiveLocationDto>> GetAllAsync()
    {
        var items = await _uow.ArchiveLocations.GetAllAsync();

        return items
            .OrderBy(x => x.Name)
            .ThenBy(x => x.Building)
            .Select(Map)
            .ToList();
    }

    public async Task<ArchiveLocationDto> CreateAsync(CreateArchiveLocationDto dto, string createdBy)
    {
        // Name is trimmed but not turned into null, so a whitespace-only name becomes an empty
        // string, while the optional fields go through Normalize.
        var entity = new ArchiveLocation
        {
            Name = dto.Name.Trim(),
            Building = Normalize(dto.Building),
            Room = Normalize(dto.Room),
            Cabinet = Normalize(dto.Cabinet),
            Shelf = Normalize(dto.Shelf),
            Notes = Normalize(dto.Notes),
            CreatedBy = createdBy
        };

        await _uow.ArchiveLocations.AddAsync(entity);
        await _uow.SaveChangesAsync();

        return Map(entity);
    }

    public async Task<ArchiveLocationDto> UpdateAsync(UpdateArchiveLocationDto dto, string updatedBy)
    {
        var entity = await _uow.ArchiveLocations.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("Arşiv konumu bulunamadı.");

        entity.Name = dto.Name.Trim();
        entity.Building = Normalize(dto.Building);
        entity.Room = Normalize(dto.Room);
        entity.Cabinet = Normalize(dto.Cabinet);
        entity.Shelf = Normalize(dto.Shelf);
        entity.Notes = Normalize(dto.Notes);
        entity.UpdatedBy = updatedBy;

        _uow.ArchiveLocations.Update(entity);
        await _uow.SaveChangesAsync();

        return Map(entity);
    }

    public async Task DeleteAsync(Guid id, string deletedBy)
    {
        var entity = await _uow.ArchiveLocations.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Arşiv konumu bulunamadı.");

        // Any document whose ArchiveLocationId equals this id blocks deletion, so a location is
        // removed only once nothing points to it.
        var assignedDocuments = await _uow.Documents.FindAsync(x => x.ArchiveLocationId == id);
        if (assignedDocuments.Any())
            throw new InvalidOperationException("Bu konuma atanmış belgeler bulunduğu için silinemez.");

        // deletedBy is stamped into UpdatedBy on the entity before the entity is handed to Delete.
        entity.UpdatedBy = deletedBy;
        _uow.ArchiveLocations.Delete(entity);
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Turns null, empty or whitespace-only input into null and trims the rest: "  B1 " becomes
    /// "B1", and "   " becomes null.
    /// </summary>
    private static string? Normalize(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();

    private static ArchiveLocationDto Map(ArchiveLocation entity)
    {
        return new ArchiveLocationDto(
            entity.Id,
            entity.Name,
            entity.Building,
            entity.Room,
            entity.Cabinet,
            entity.Shelf,
            entity.Notes);
    }
}
