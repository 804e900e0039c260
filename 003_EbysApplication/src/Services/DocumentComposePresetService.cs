/*
 * Keeps each user's saved compose presets and turns them into DTOs. A preset holds a name, a
 * subject, an optional SDP code and an ordered list of distribution items. Create and update first
 * check that the trimmed name is unused by the same user. They then save the preset, rewrite its
 * items in a second save, and reload the user's presets to return the stored result. Delete stages
 * the preset and all its items for deletion and commits them in a single save.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class DocumentComposePresetService : IDocumentComposePresetService
{
    private readonly IUnitOfWork _uow;

    public DocumentComposePresetService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    public async Task<IEnumerable<DocumentComposePresetDto>> GetByUserAsync(Guid userId)
    {
        var presets = (await _uow.DocumentComposePresets.FindAsync(x => x.UserId == userId && x.IsActive))
            .OrderBy(x => x.Name)
            .ToList();

        // All distribution items and all SDP codes are loaded once, then matched to each preset in
        // memory below.
        var items = await _uow.DocumentComposePresetDistributionItems.GetAllAsync();
        var sdpCodes = await _uow.SdpCodes.GetAllAsync();
        // The display text has the form "Code - Name", for example code 100 named Finance gives
        // "100 - Finance".
        var sdpMap = sdpCodes.ToDictionary(x => x.Id, x => $"{x.Code} - {x.Name}");

        return presets.Select(preset => MapComposePreset(
            preset,
            items.Where(x => x.DocumentComposePresetId == preset.Id).OrderBy(x => x.Order).ToList(),
            sdpMap)).ToList();
    }

    public async Task<DocumentComposePresetDto> CreateAsync(CreateDocumentComposePresetDto dto, Guid userId, string createdBy)
    {
        // Throws before anything is written if this user already has a preset with the same
        // trimmed name.
        await EnsureComposePresetNameUniqueAsync(dto.Name, userId);

        var preset = new DocumentComposePreset
        {
            UserId = userId,
            Name = dto.Name.Trim(),
            Subject = dto.Subject.Trim(),
            SdpCodeId = dto.SdpCodeId,
            IsActive = true,
            CreatedBy = createdBy
        };

        // The preset is saved first and its items are replaced afterwards in a separate save, so a
        // failure there leaves the preset stored with whatever items the second save did not
        // reach.
        await _uow.DocumentComposePresets.AddAsync(preset);
        await _uow.SaveChangesAsync();
        await ReplaceComposePresetItemsAsync(preset.Id, dto.DistributionItems, createdBy);

        // The result is re-read through GetByUserAsync so it carries the renumbered items and the
        // SDP display text; First finds it because new presets are created active.
        return (await GetByUserAsync(userId)).First(x => x.Id == preset.Id);
    }

    public async Task<DocumentComposePresetDto> UpdateAsync(UpdateDocumentComposePresetDto dto, Guid userId, string updatedBy)
    {
        // A missing record and another user's record both throw, so a user can change only their
        // own presets.
        var preset = await _uow.DocumentComposePresets.GetByIdAsync(dto.Id) ?? throw new InvalidOperationException("Kayıt bulunamadı.");
        if (preset.UserId != userId)
            throw new InvalidOperationException("Bu kaydı düzenleme yetkiniz yok.");

        // Passing dto.Id lets the preset keep its own name without failing the uniqueness check.
        await EnsureComposePresetNameUniqueAsync(dto.Name, userId, dto.Id);

        preset.Name = dto.Name.Trim();
        preset.Subject = dto.Subject.Trim();
        preset.SdpCodeId = dto.SdpCodeId;
        preset.UpdatedBy = updatedBy;
        preset.UpdatedDate = DateTime.UtcNow;
        _uow.DocumentComposePresets.Update(preset);
        await _uow.SaveChangesAsync();
        await ReplaceComposePresetItemsAsync(preset.Id, dto.DistributionItems, updatedBy);

        return (await GetByUserAsync(userId)).First(x => x.Id == preset.Id);
    }

    public async Task DeleteAsync(Guid id, Guid userId, string deletedBy)
    {
        var preset = await _uow.DocumentComposePresets.GetByIdAsync(id) ?? throw new InvalidOperationException("Kayıt bulunamadı.");
        if (preset.UserId != userId)
            throw new InvalidOperationException("Bu kaydı silme yetkiniz yok.");

        preset.UpdatedBy = deletedBy;
        // The preset and item deletions are only staged here and are committed together by the
        // single save at the end.
        _uow.DocumentComposePresets.Delete(preset);

        var existingItems = await _uow.DocumentComposePresetDistributionItems.FindAsync(x => x.DocumentComposePresetId == id);
        foreach (var item in existingItems)
        {
            item.UpdatedBy = deletedBy;
            _uow.DocumentComposePresetDistributionItems.Delete(item);
        }

        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Replaces a preset's items wholesale: every existing item is marked for deletion, the
    /// normalized input is added, and all of it is committed in one save, so a null or empty input
    /// leaves the preset with no items.
    /// </summary>
    private async Task ReplaceComposePresetItemsAsync(Guid presetId, IEnumerable<PresetDistributionItemDto> items, string updatedBy)
    {
        var existingItems = await _uow.DocumentComposePresetDistributionItems.FindAsync(x => x.DocumentComposePresetId == presetId);
        foreach (var item in existingItems)
        {
            item.UpdatedBy = updatedBy;
            _uow.DocumentComposePresetDistributionItems.Delete(item);
        }

        foreach (var item in NormalizeDistributionItems(items))
        {
            await _uow.DocumentComposePresetDistributionItems.AddAsync(new DocumentComposePresetDistributionItem
            {
                DocumentComposePresetId = presetId,
                DistributionType = item.DistributionType,
                DepartmentId = item.DepartmentId,
                UserId = item.UserId,
                DisplayText = item.DisplayText,
                Order = item.Order,
                CreatedBy = updatedBy
            });
        }

        await _uow.SaveChangesAsync();
    }

    private async Task EnsureComposePresetNameUniqueAsync(string name, Guid userId, Guid? currentId = null)
    {
        var normalized = name.Trim();
        var existing = await _uow.DocumentComposePresets.FirstOrDefaultAsync(x => x.UserId == userId && x.Name == normalized);
        if (existing != null && existing.Id != currentId)
            throw new InvalidOperationException("Aynı isimde sık kullanılan konu zaten var.");
    }

    /// <summary>
    /// Null input becomes an empty list; entries with blank DisplayText are dropped and the rest
    /// are renumbered from 1 in input order, ignoring any Order sent in, so items A, blank, B get
    /// orders 1 and 2.
    /// </summary>
    internal static List<PresetDistributionItemDto> NormalizeDistributionItems(IEnumerable<PresetDistributionItemDto> items)
    {
        return (items ?? Enumerable.Empty<PresetDistributionItemDto>())
            .Where(x => !string.IsNullOrWhiteSpace(x.DisplayText))
            .Select((x, index) => new PresetDistributionItemDto(x.DepartmentId, x.UserId, x.DisplayText.Trim(), x.DistributionType, index + 1))
            .ToList();
    }

    internal static DocumentComposePresetDto MapComposePreset(
        DocumentComposePreset preset,
        List<DocumentComposePresetDistributionItem> items,
        IReadOnlyDictionary<Guid, string> sdpMap)
    {
        // SdpCodeDisplay is null when the preset has no SDP code or when that code is not in the
        // map.
        return new DocumentComposePresetDto(preset.Id, preset.Name, preset.Subject)
        {
            SdpCodeId = preset.SdpCodeId,
            SdpCodeDisplay = preset.SdpCodeId.HasValue && sdpMap.TryGetValue(preset.SdpCodeId.Value, out var display) ? display : null,
            DistributionItems = items
                .Select(x => new PresetDistributionItemDto(x.DepartmentId, x.UserId, x.DisplayText, x.DistributionType, x.Order))
                .ToList()
        };
    }
}
