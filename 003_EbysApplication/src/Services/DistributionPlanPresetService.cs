/*
 * Manages each user's saved distribution plan presets, which are named, ordered lists of targets
 * (department or user, distribution type, display text). Create and update check the name and
 * items first, save the preset row, then swap in the new items with a second save. Both finish by
 * re-reading the user's presets to return what was stored. Update and delete reject presets owned
 * by another user.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class DistributionPlanPresetService : IDistributionPlanPresetService
{
    private readonly IUnitOfWork _uow;
    public DistributionPlanPresetService(IUnitOfWork uow) => _uow = uow;

    public async Task<IEnumerable<DistributionPlanPresetDto>> GetByUserAsync(Guid userId)
    {
        // Only this user's active presets are returned, sorted by name.
        var presets = (await _uow.DistributionPlanPresets.FindAsync(x => x.UserId == userId && x.IsActive))
            .OrderBy(x => x.Name).ToList();
        // Every preset item in the table is loaded once and matched to its preset in memory,
        // ordered by Order.
        var items = await _uow.DistributionPlanPresetItems.GetAllAsync();
        return presets.Select(preset => new DistributionPlanPresetDto(preset.Id, preset.Name)
        {
            Items = items.Where(x => x.DistributionPlanPresetId == preset.Id)
                .OrderBy(x => x.Order)
                .Select(x => new PresetDistributionItemDto(x.DepartmentId, x.UserId, x.DisplayText, x.DistributionType, x.Order)).ToList()
        }).ToList();
    }

    public async Task<DistributionPlanPresetDto> CreateAsync(CreateDistributionPlanPresetDto dto, Guid userId, string createdBy)
    {
        // Validation runs before any write, so a bad name or item list fails with nothing saved.
        await EnsureDistributionPlanNameUniqueAsync(dto.Name, userId);
        var normalizedItems = EnsureDistributionItems(dto.Items);
        var preset = new DistributionPlanPreset { UserId = userId, Name = dto.Name.Trim(), IsActive = true, CreatedBy = createdBy };
        await _uow.DistributionPlanPresets.AddAsync(preset);
        // The preset is saved in its own SaveChangesAsync call, before ReplaceItemsAsync writes
        // the items with another.
        await _uow.SaveChangesAsync();
        await ReplaceItemsAsync(preset.Id, normalizedItems, createdBy);
        // Re-reading through GetByUserAsync returns the preset in the same shape and item order as
        // a later read.
        return (await GetByUserAsync(userId)).First(x => x.Id == preset.Id);
    }

    public async Task<DistributionPlanPresetDto> UpdateAsync(UpdateDistributionPlanPresetDto dto, Guid userId, string updatedBy)
    {
        var preset = await _uow.DistributionPlanPresets.GetByIdAsync(dto.Id) ?? throw new InvalidOperationException("Kayıt bulunamadı.");
        // A missing record and another user's record both surface as InvalidOperationException,
        // with different messages.
        if (preset.UserId != userId) throw new InvalidOperationException("Bu kaydı düzenleme yetkiniz yok.");
        // Passing dto.Id lets the preset keep its own current name without counting as a
        // duplicate.
        await EnsureDistributionPlanNameUniqueAsync(dto.Name, userId, dto.Id);
        var normalizedItems = EnsureDistributionItems(dto.Items);
        preset.Name = dto.Name.Trim();
        preset.UpdatedBy = updatedBy;
        preset.UpdatedDate = DateTime.UtcNow;
        _uow.DistributionPlanPresets.Update(preset);
        await _uow.SaveChangesAsync();
        await ReplaceItemsAsync(preset.Id, normalizedItems, updatedBy);
        // Inactive presets are absent from GetByUserAsync, so updating one makes First throw after
        // the changes are saved.
        return (await GetByUserAsync(userId)).First(x => x.Id == preset.Id);
    }

    public async Task DeleteAsync(Guid id, Guid userId, string deletedBy)
    {
        var preset = await _uow.DistributionPlanPresets.GetByIdAsync(id) ?? throw new InvalidOperationException("Kayıt bulunamadı.");
        if (preset.UserId != userId) throw new InvalidOperationException("Bu kaydı silme yetkiniz yok.");
        preset.UpdatedBy = deletedBy;
        _uow.DistributionPlanPresets.Delete(preset);
        var items = await _uow.DistributionPlanPresetItems.FindAsync(x => x.DistributionPlanPresetId == id);
        foreach (var item in items)
        {
            item.UpdatedBy = deletedBy;
            _uow.DistributionPlanPresetItems.Delete(item);
        }
        // The preset and all its items go to the store in one save.
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Items are never merged: all existing rows are deleted and the given list is inserted fresh,
    /// in the same save.
    /// </summary>
    private async Task ReplaceItemsAsync(Guid presetId, IEnumerable<PresetDistributionItemDto> items, string updatedBy)
    {
        var existing = await _uow.DistributionPlanPresetItems.FindAsync(x => x.DistributionPlanPresetId == presetId);
        foreach (var item in existing)
        {
            item.UpdatedBy = updatedBy;
            _uow.DistributionPlanPresetItems.Delete(item);
        }
        foreach (var i in items)
            await _uow.DistributionPlanPresetItems.AddAsync(new DistributionPlanPresetItem
            {
                DistributionPlanPresetId = presetId, DistributionType = i.DistributionType,
                DepartmentId = i.DepartmentId, UserId = i.UserId, DisplayText = i.DisplayText,
                Order = i.Order, CreatedBy = updatedBy
            });
        await _uow.SaveChangesAsync();
    }

    private async Task EnsureDistributionPlanNameUniqueAsync(string name, Guid userId, Guid? currentId = null)
    {
        var normalized = name.Trim();
        // Inactive presets also count as duplicates. Stored names are trimmed, so " Plan A "
        // clashes with an existing "Plan A".
        var duplicate = await _uow.DistributionPlanPresets.FirstOrDefaultAsync(x => x.UserId == userId && x.Name == normalized);
        // On create currentId is null, so any match throws.
        if (duplicate is not null && duplicate.Id != currentId)
            throw new InvalidOperationException("Aynı isimde dağıtım planı zaten var.");
    }

    private static List<PresetDistributionItemDto> EnsureDistributionItems(IEnumerable<PresetDistributionItemDto> items)
    {
        var normalized = DocumentComposePresetService.NormalizeDistributionItems(items);
        if (normalized.Count == 0) throw new InvalidOperationException("Dağıtım planı için en az bir hedef eklenmelidir.");
        // Targets are equal when type, department and user all match. The same department under
        // two different types is allowed, but twice under one type is rejected.
        if (normalized.GroupBy(x => new { x.DistributionType, x.DepartmentId, x.UserId }).FirstOrDefault(g => g.Count() > 1) is not null)
            throw new InvalidOperationException("Aynı dağıtım hedefi aynı gönderim tipiyle birden fazla eklenemez.");
        return normalized;
    }
}
