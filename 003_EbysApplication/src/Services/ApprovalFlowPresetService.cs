/*
 * Manages a user's saved approval-flow presets, each a named, ordered list of signatories, through
 * the unit of work. Create and update first check the trimmed name and normalize the item list,
 * then save the preset, then rebuild its items through ReplaceItemsAsync. Both then return the
 * result read back through GetByUserAsync. Delete removes a preset and its items in one save. Only
 * the owning user may update or delete a preset.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;

namespace Ebys.Application.Services;

public class ApprovalFlowPresetService : IApprovalFlowPresetService
{
    private readonly Ebys.Domain.Interfaces.IUnitOfWork _uow;

    public ApprovalFlowPresetService(Ebys.Domain.Interfaces.IUnitOfWork uow)
    {
        _uow = uow;
    }

    /// <summary>
    /// Loads the user's active presets sorted by name, then resolves every item in memory against
    /// lookup tables of users, titles and departments built from full reads.
    /// </summary>
    public async Task<IEnumerable<ApprovalFlowPresetDto>> GetByUserAsync(Guid userId)
    {
        var presets = (await _uow.ApprovalFlowPresets.FindAsync(x => x.UserId == userId && x.IsActive))
            .OrderBy(x => x.Name)
            .ToList();

        var items = await _uow.ApprovalFlowPresetItems.GetAllAsync();

        var users = (await _uow.Users.GetAllAsync()).ToDictionary(x => x.Id);

        var titles = (await _uow.Titles.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);

        var departments = (await _uow.Departments.GetAllAsync()).ToDictionary(x => x.Id, x => x.Name);

        return presets.Select(preset => new ApprovalFlowPresetDto(preset.Id, preset.Name)
        {
            Items = items
                .Where(x => x.ApprovalFlowPresetId == preset.Id)
                .OrderBy(x => x.Order)
                .Select(x =>
                {
                    // A missing user leaves user null, so the item gets a fixed placeholder name
                    // and null title and department.
                    users.TryGetValue(x.UserId, out var user);
                    return new ApprovalFlowPresetItemDto(x.UserId,
                        user?.FullName ?? "Bilinmeyen Kullanıcı",
                        user is not null && user.TitleId.HasValue && titles.TryGetValue(user.TitleId.Value, out var t) ? t : null,
                        user is not null && user.DepartmentId.HasValue && departments.TryGetValue(user.DepartmentId.Value, out var d) ? d : null,
                        x.SignatoryType, x.Order);
                })
                .ToList()
        }).ToList();
    }

    public async Task<ApprovalFlowPresetDto> CreateAsync(CreateApprovalFlowPresetDto dto, Guid userId, string createdBy)
    {
        // Both checks can throw before anything is written.
        await EnsureApprovalFlowNameUniqueAsync(dto.Name, userId);
        var normalizedItems = EnsureApprovalFlowItems(dto.Items);

        var preset = new ApprovalFlowPreset
        {
            UserId = userId,
            Name = dto.Name.Trim(),
            IsActive = true,
            CreatedBy = createdBy
        };

        await _uow.ApprovalFlowPresets.AddAsync(preset);
        // The preset is saved before ReplaceItemsAsync runs, which links the items by preset.Id.
        await _uow.SaveChangesAsync();
        await ReplaceItemsAsync(preset.Id, normalizedItems, createdBy);

        // Reading back through GetByUserAsync gives the same DTO shape as listing, resolved names
        // included. The new preset is active, so it is found.
        return (await GetByUserAsync(userId)).First(x => x.Id == preset.Id);
    }

    public async Task<ApprovalFlowPresetDto> UpdateAsync(UpdateApprovalFlowPresetDto dto, Guid userId, string updatedBy)
    {
        var preset = await _uow.ApprovalFlowPresets.GetByIdAsync(dto.Id) ?? throw new InvalidOperationException("Kayıt bulunamadı.");

        // Ownership is checked only after the record is found, so a wrong id and a foreign id
        // raise different messages.
        if (preset.UserId != userId)
            throw new InvalidOperationException("Bu kaydı düzenleme yetkiniz yok.");

        // Passing dto.Id lets the preset keep its own name without counting as a duplicate.
        await EnsureApprovalFlowNameUniqueAsync(dto.Name, userId, dto.Id);
        var normalizedItems = EnsureApprovalFlowItems(dto.Items);

        preset.Name = dto.Name.Trim();
        preset.UpdatedBy = updatedBy;
        preset.UpdatedDate = DateTime.UtcNow;

        _uow.ApprovalFlowPresets.Update(preset);
        await _uow.SaveChangesAsync();
        await ReplaceItemsAsync(preset.Id, normalizedItems, updatedBy);

        return (await GetByUserAsync(userId)).First(x => x.Id == preset.Id);
    }

    public async Task DeleteAsync(Guid id, Guid userId, string deletedBy)
    {
        var preset = await _uow.ApprovalFlowPresets.GetByIdAsync(id) ?? throw new InvalidOperationException("Kayıt bulunamadı.");

        if (preset.UserId != userId)
            throw new InvalidOperationException("Bu kaydı silme yetkiniz yok.");

        preset.UpdatedBy = deletedBy;
        _uow.ApprovalFlowPresets.Delete(preset);

        var items = await _uow.ApprovalFlowPresetItems.FindAsync(x => x.ApprovalFlowPresetId == id);
        foreach (var item in items)
        {
            item.UpdatedBy = deletedBy;
            _uow.ApprovalFlowPresetItems.Delete(item);
        }

        // One save commits the preset and all its item deletions together.
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Replaces rather than diffs: every existing item row is deleted and each normalized item is
    /// added as a new row, then one save commits both.
    /// </summary>
    private async Task ReplaceItemsAsync(Guid presetId, IEnumerable<CreateDocumentSignatoryDto> items, string updatedBy)
    {
        var existingItems = await _uow.ApprovalFlowPresetItems.FindAsync(x => x.ApprovalFlowPresetId == presetId);

        foreach (var item in existingItems)
        {
            item.UpdatedBy = updatedBy;
            _uow.ApprovalFlowPresetItems.Delete(item);
        }

        foreach (var item in items)
        {
            await _uow.ApprovalFlowPresetItems.AddAsync(new ApprovalFlowPresetItem
            {
                ApprovalFlowPresetId = presetId,
                UserId = item.UserId,
                SignatoryType = item.SignatoryType,
                Order = item.Order,
                CreatedBy = updatedBy
            });
        }

        await _uow.SaveChangesAsync();
    }

    private async Task EnsureApprovalFlowNameUniqueAsync(string name, Guid userId, Guid? currentId = null)
    {
        var normalized = name.Trim();
        // The match is on owner and exact trimmed name, and it ignores IsActive.
        var duplicate = await _uow.ApprovalFlowPresets.FirstOrDefaultAsync(x => x.UserId == userId && x.Name == normalized);

        // On create currentId is null, so any match throws.
        if (duplicate is not null && duplicate.Id != currentId)
            throw new InvalidOperationException("Aynı isimde onay akışı zaten var.");
    }

    /// <summary>
    /// Keeps the first entry per UserId in input order and renumbers Order from 1 by position,
    /// ignoring incoming Order. For example, A(5), B(2), A(9) becomes A(1), B(2).
    /// </summary>
    private static List<CreateDocumentSignatoryDto> EnsureApprovalFlowItems(IEnumerable<CreateDocumentSignatoryDto> items)
    {
        var normalized = (items ?? Enumerable.Empty<CreateDocumentSignatoryDto>())
            .GroupBy(x => x.UserId)
            .Select(x => x.First())
            .Select((x, index) => new CreateDocumentSignatoryDto(x.UserId, x.SignatoryType, index + 1))
            .ToList();

        // A null or empty list, after deduplication, is rejected here.
        if (normalized.Count == 0)
            throw new InvalidOperationException("Onay akışı için en az bir kullanıcı eklenmelidir.");

        return normalized;
    }
}
