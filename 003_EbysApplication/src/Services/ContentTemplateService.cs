/*
 * Manages per-user HTML content templates through the unit of work: it lists a user's active
 * templates by name, and creates, updates and deletes templates the caller owns. Create and update
 * both run the shared name-uniqueness check before writing. They trim the name and description,
 * store sanitized HTML instead of the raw input, and save at once. Update and delete first load
 * the record and reject any caller whose id differs from its UserId.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class ContentTemplateService : IContentTemplateService
{
    private readonly IUnitOfWork _uow;
    private readonly IHtmlContentSanitizer _contentSanitizer;

    public ContentTemplateService(IUnitOfWork uow, IHtmlContentSanitizer contentSanitizer)
    {
        _uow = uow;
        _contentSanitizer = contentSanitizer;
    }

    public async Task<IEnumerable<ContentTemplateDto>> GetByUserAsync(Guid userId)
    {
        // Inactive templates are left out here, but the uniqueness check still counts them.
        var templates = await _uow.ContentTemplates.FindAsync(x => x.UserId == userId && x.IsActive);
        return templates.OrderBy(x => x.Name).Select(MapTemplate).ToList();
    }

    public async Task<ContentTemplateDto> CreateAsync(CreateContentTemplateDto dto, Guid userId, string createdBy)
    {
        // Runs before any entity is built, so a duplicate name throws without touching the unit of
        // work.
        await EnsureTemplateNameUniqueAsync(dto.Name, userId);

        var template = new ContentTemplate
        {
            UserId = userId,
            Name = dto.Name.Trim(),
            Description = string.IsNullOrWhiteSpace(dto.Description) ? null : dto.Description.Trim(),
            HtmlContent = _contentSanitizer.Sanitize(dto.HtmlContent),
            IsActive = true,
            CreatedBy = createdBy
        };

        await _uow.ContentTemplates.AddAsync(template);
        await _uow.SaveChangesAsync();
        return MapTemplate(template);
    }

    public async Task<ContentTemplateDto> UpdateAsync(UpdateContentTemplateDto dto, Guid userId, string updatedBy)
    {
        var template = await _uow.ContentTemplates.GetByIdAsync(dto.Id)
            ?? throw new InvalidOperationException("Kayıt bulunamadı.");

        // Ownership is checked before the name check, so a caller editing someone else's template
        // gets the permission error even if the name also clashes.
        if (template.UserId != userId)
            throw new InvalidOperationException("Bu kaydı düzenleme yetkiniz yok.");

        // Passing dto.Id lets a template keep its own current name without matching itself as a
        // duplicate.
        await EnsureTemplateNameUniqueAsync(dto.Name, userId, dto.Id);

        template.Name = dto.Name.Trim();
        template.Description = string.IsNullOrWhiteSpace(dto.Description) ? null : dto.Description.Trim();
        template.HtmlContent = _contentSanitizer.Sanitize(dto.HtmlContent);
        template.UpdatedBy = updatedBy;
        template.UpdatedDate = DateTime.UtcNow;

        _uow.ContentTemplates.Update(template);
        await _uow.SaveChangesAsync();
        return MapTemplate(template);
    }

    public async Task DeleteAsync(Guid id, Guid userId, string deletedBy)
    {
        var template = await _uow.ContentTemplates.GetByIdAsync(id)
            ?? throw new InvalidOperationException("Kayıt bulunamadı.");

        if (template.UserId != userId)
            throw new InvalidOperationException("Bu kaydı silme yetkiniz yok.");

        // Set before Delete so the deleting user is on the entity when the change is saved.
        template.UpdatedBy = deletedBy;
        _uow.ContentTemplates.Delete(template);
        await _uow.SaveChangesAsync();
    }

    private async Task EnsureTemplateNameUniqueAsync(string name, Guid userId, Guid? currentId = null)
    {
        // Stored names are trimmed on write, so " Report " and "Report" collide. On create,
        // currentId is null, so any match throws, because a Guid never equals null.
        var normalized = name.Trim();
        var duplicate = await _uow.ContentTemplates.FirstOrDefaultAsync(x => x.UserId == userId && x.Name == normalized);
        if (duplicate is not null && duplicate.Id != currentId)
            throw new InvalidOperationException("Aynı isimde içerik şablonu zaten var.");
    }

    private static ContentTemplateDto MapTemplate(ContentTemplate template)
        => new(template.Id, template.Name, template.HtmlContent)
        {
            Description = template.Description
        };
}
