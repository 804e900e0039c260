/*
 * Manages letterhead records through the unit of work. Reads return DTOs with the default
 * letterhead first. Writes validate, normalize and save entities. Create and update reject a name
 * another letterhead already uses, trim text fields, and replace out-of-range logo sizes with a
 * fallback. When the incoming record is default, they first clear the flag on every other
 * letterhead. That clearing only marks entities as updated; the caller's SaveChangesAsync persists
 * the cleared flags and the new or changed record in one save.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class LegacyLetterheadService : ILetterheadService
{
    private readonly IUnitOfWork _uow;

    public LegacyLetterheadService(IUnitOfWork uow)
    {
        _uow = uow;
    }

    /// <summary>
    /// Sorting descending on the bool puts true first, so the default letterhead leads and the rest
    /// follow by name.
    /// </summary>
    public async Task<IEnumerable<LetterheadDto>> GetAllAsync() =>
        (await _uow.Letterheads.GetAllAsync())
            .OrderByDescending(x => x.IsDefault)
            .ThenBy(x => x.Name)
            .Select(Map)
            .ToList();

    /// <summary>
    /// Uses the same ordering as GetAllAsync, but fetches only active letterheads, so an inactive
    /// default is left out.
    /// </summary>
    public async Task<IEnumerable<LetterheadDto>> GetActiveAsync() =>
        (await _uow.Letterheads.FindAsync(x => x.IsActive))
            .OrderByDescending(x => x.IsDefault)
            .ThenBy(x => x.Name)
            .Select(Map)
            .ToList();

    public async Task<LetterheadDto?> GetByIdAsync(Guid id)
    {
        var entity = await _uow.Letterheads.GetByIdAsync(id);
        return entity is null ? null : Map(entity);
    }

    /// <summary>
    /// Prefers an active default. If the default is inactive or none exists, it falls back to any
    /// active letterhead, and returns null only when no letterhead is active. Which one the
    /// fallback picks depends on the repository's order.
    /// </summary>
    public async Task<LetterheadDto?> GetDefaultAsync()
    {
        var entity = await _uow.Letterheads.FirstOrDefaultAsync(x => x.IsDefault && x.IsActive)
            ?? await _uow.Letterheads.FirstOrDefaultAsync(x => x.IsActive);
        return entity is null ? null : Map(entity);
    }

    public async Task<LetterheadDto> CreateAsync(CreateLetterheadDto dto, string createdBy)
    {
        // The name is compared trimmed, as it is stored, so "Antet" and " Antet" are the same name.
        var exists = await _uow.Letterheads.FirstOrDefaultAsync(x => x.Name == dto.Name.Trim()) is not null;
        if (exists)
            throw new InvalidOperationException("Bu adla bir antet zaten var.");

        // Runs after the duplicate check, so a rejected name leaves the existing default
        // untouched. The cleared flags are saved together with the new entity below.
        if (dto.IsDefault)
            await ClearDefaultAsync(createdBy);

        var entity = new Letterhead
        {
            Name = dto.Name.Trim(),
            TemplateType = dto.TemplateType,
            LogoPath = dto.LogoPath,
            SecondaryLogoPath = dto.SecondaryLogoPath,
            LogoPosition = dto.LogoPosition,
            LogoWidth = NormalizeLogoDimension(dto.LogoWidth, 112),
            LogoHeight = NormalizeLogoDimension(dto.LogoHeight, 96),
            ShowHeaderText = dto.ShowHeaderText,
            UseFullWidthHeaderBand = dto.UseFullWidthHeaderBand,
            Line1 = dto.Line1?.Trim() ?? string.Empty,
            Line2 = dto.Line2?.Trim() ?? string.Empty,
            Line3 = dto.Line3?.Trim() ?? string.Empty,
            InstitutionCode = dto.InstitutionCode.Trim(),
            FooterAddress = dto.FooterAddress?.Trim(),
            FooterPhone = dto.FooterPhone?.Trim(),
            FooterEmail = dto.FooterEmail?.Trim(),
            FooterKep = dto.FooterKep?.Trim(),
            FooterWeb = dto.FooterWeb?.Trim(),
            IsDefault = dto.IsDefault,
            IsActive = dto.IsActive,
            CreatedBy = createdBy,
        };

        await _uow.Letterheads.AddAsync(entity);
        await _uow.SaveChangesAsync();
        return Map(entity);
    }

    public async Task<LetterheadDto> UpdateAsync(UpdateLetterheadDto dto, string updatedBy)
    {
        var entity = await _uow.Letterheads.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("Antet bulunamadi.");

        // Excludes the record itself, so saving a letterhead under its unchanged name is not a
        // duplicate.
        var duplicate = await _uow.Letterheads.FirstOrDefaultAsync(x => x.Name == dto.Name.Trim() && x.Id != dto.Id);
        if (duplicate is not null)
            throw new InvalidOperationException("Bu adla bir antet zaten var.");

        // Passing this id keeps the edited record out of the clearing. Setting IsDefault false
        // here only unsets this record, which can leave no letterhead as default.
        if (dto.IsDefault)
            await ClearDefaultAsync(updatedBy, dto.Id);

        entity.Name = dto.Name.Trim();
        entity.TemplateType = dto.TemplateType;
        entity.LogoPath = dto.LogoPath;
        entity.SecondaryLogoPath = dto.SecondaryLogoPath;
        entity.LogoPosition = dto.LogoPosition;
        entity.LogoWidth = NormalizeLogoDimension(dto.LogoWidth, 112);
        entity.LogoHeight = NormalizeLogoDimension(dto.LogoHeight, 96);
        entity.ShowHeaderText = dto.ShowHeaderText;
        entity.UseFullWidthHeaderBand = dto.UseFullWidthHeaderBand;
        entity.Line1 = dto.Line1?.Trim() ?? string.Empty;
        entity.Line2 = dto.Line2?.Trim() ?? string.Empty;
        entity.Line3 = dto.Line3?.Trim() ?? string.Empty;
        entity.InstitutionCode = dto.InstitutionCode.Trim();
        entity.FooterAddress = dto.FooterAddress?.Trim();
        entity.FooterPhone = dto.FooterPhone?.Trim();
        entity.FooterEmail = dto.FooterEmail?.Trim();
        entity.FooterKep = dto.FooterKep?.Trim();
        entity.FooterWeb = dto.FooterWeb?.Trim();
        entity.IsDefault = dto.IsDefault;
        entity.IsActive = dto.IsActive;
        entity.UpdatedBy = updatedBy;

        _uow.Letterheads.Update(entity);
        await _uow.SaveChangesAsync();
        return Map(entity);
    }

    public async Task DeleteAsync(Guid id, string deletedBy)
    {
        var entity = await _uow.Letterheads.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Antet bulunamadi.");

        // The deleting user is recorded on the entity before it is handed to Delete, in the same
        // save.
        entity.UpdatedBy = deletedBy;
        _uow.Letterheads.Delete(entity);
        await _uow.SaveChangesAsync();
    }

    /// <summary>
    /// Marks matching defaults as non-default without saving, so calling this alone persists
    /// nothing; the caller's SaveChangesAsync commits them. A null exceptId clears every default.
    /// </summary>
    private async Task ClearDefaultAsync(string updatedBy, Guid? exceptId = null)
    {
        var entities = await _uow.Letterheads.FindAsync(x => x.IsDefault && (!exceptId.HasValue || x.Id != exceptId.Value));
        foreach (var entity in entities)
        {
            entity.IsDefault = false;
            entity.UpdatedBy = updatedBy;
            _uow.Letterheads.Update(entity);
        }
    }

    private static LetterheadDto Map(Letterhead x) => new(
        x.Id, x.Name, x.TemplateType, x.LogoPath, x.SecondaryLogoPath, x.LogoPosition, x.LogoWidth, x.LogoHeight,
        x.ShowHeaderText, x.UseFullWidthHeaderBand, x.Line1, x.Line2, x.Line3,
        x.InstitutionCode, x.FooterAddress, x.FooterPhone, x.FooterEmail,
        x.FooterKep, x.FooterWeb, x.IsDefault, x.IsActive);

    /// <summary>
    /// The range is inclusive: 48 and 220 pass, while 47 or 221 return the fallback.
    /// </summary>
    private static int NormalizeLogoDimension(int value, int fallback) =>
        value is < 48 or > 220 ? fallback : value;
}
