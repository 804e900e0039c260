/*
 * Manages organization positions through a unit of work: it lists them as DTOs, creates new
 * validated ones and walks the manager chain upward. GetAllAsync loads the positions, departments,
 * titles and position definitions, then joins them in memory by id through dictionaries.
 * CreateAsync saves the new entity and then calls GetAllAsync to build its DTO.
 * ResolveManagerChainAsync loads every position once and follows manager ids one level at a time.
 */
using System.Linq.Expressions;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public sealed class OrganizationPositionService : IOrganizationPositionService
{
    private readonly IUnitOfWork _uow;
    public OrganizationPositionService(IUnitOfWork uow) { _uow = uow; }
    public async Task<IReadOnlyList<OrganizationPositionDto>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // Rows come back sorted by DisplayName, and the later dictionaries join the other lookups
        // to them by id.
        var positions = (await _uow.OrganizationPositions.GetAllAsync()).OrderBy(x => x.DisplayName).ToList();
        var departments = (await _uow.Departments.GetAllAsync()).ToDictionary(x => x.Id);
        var titles = (await _uow.Titles.GetAllAsync()).ToDictionary(x => x.Id);
        var definitions = (await _uow.Positions.GetAllAsync()).ToDictionary(x => x.Id);
        // Maps each id to its display name so the manager's name can be found without a second
        // query.
        var names = positions.ToDictionary(x => x.Id, x => x.DisplayName);
        // A missing department gives a fixed fallback label, and a missing definition falls back
        // to the position's own DisplayName. A missing title or manager gives null.
        return positions.Select(x => new OrganizationPositionDto(x.Id,x.Code,x.DisplayName,x.DepartmentId,departments.GetValueOrDefault(x.DepartmentId)?.Name ?? "Tanımsız birim",x.TitleId,x.TitleId.HasValue ? titles.GetValueOrDefault(x.TitleId.Value)?.Name : null,x.PositionId,definitions.GetValueOrDefault(x.PositionId)?.Name ?? x.DisplayName,x.ManagerOrganizationPositionId,x.ManagerOrganizationPositionId.HasValue ? names.GetValueOrDefault(x.ManagerOrganizationPositionId.Value) : null,x.IsActive)).ToList();
    }
    public async Task<OrganizationPositionDto> CreateAsync(CreateOrganizationPositionDto dto, string? performedBy, CancellationToken cancellationToken = default)
    {
        // The checks run in order and stop at the first failure, each throwing
        // InvalidOperationException.
        if (string.IsNullOrWhiteSpace(dto.Code) || string.IsNullOrWhiteSpace(dto.DisplayName)) throw new InvalidOperationException("Pozisyon kodu ve adı zorunludur.");
        if (await _uow.Departments.GetByIdAsync(dto.DepartmentId) is null || await _uow.Positions.GetByIdAsync(dto.PositionId) is null) throw new InvalidOperationException("Birim veya pozisyon tanımı bulunamadı.");
        if (dto.TitleId.HasValue && await _uow.Titles.GetByIdAsync(dto.TitleId.Value) is null) throw new InvalidOperationException("Unvan tanımı bulunamadı.");
        if (dto.ManagerOrganizationPositionId.HasValue && await _uow.OrganizationPositions.GetByIdAsync(dto.ManagerOrganizationPositionId.Value) is null) throw new InvalidOperationException("Amir pozisyonu bulunamadı.");
        // The code is trimmed before the uniqueness check, and it is stored trimmed, so " A1 "
        // collides with "A1".
        if (await _uow.OrganizationPositions.FirstOrDefaultAsync(x => x.Code == dto.Code.Trim()) is not null) throw new InvalidOperationException("Aynı kodda organizasyon pozisyonu zaten var.");
        var entity = new OrganizationPosition{Code=dto.Code.Trim(),DisplayName=dto.DisplayName.Trim(),DepartmentId=dto.DepartmentId,TitleId=dto.TitleId,PositionId=dto.PositionId,ManagerOrganizationPositionId=dto.ManagerOrganizationPositionId,IsActive=true,CreatedBy=performedBy};
        await _uow.OrganizationPositions.AddAsync(entity); await _uow.SaveChangesAsync(cancellationToken);
        // The save happens first so the reload includes the new row, which Single then picks out
        // by id.
        return (await GetAllAsync(cancellationToken)).Single(x=>x.Id==entity.Id);
    }
    public async Task<IReadOnlyList<Guid>> ResolveManagerChainAsync(Guid organizationPositionId, int levelCount, CancellationToken cancellationToken = default)
    {
        if (levelCount < 1) throw new InvalidOperationException("Amir seviyesi en az bir olmalıdır.");
        var all = (await _uow.OrganizationPositions.GetAllAsync()).ToDictionary(x => x.Id);
        // The starting id is marked seen, so a manager pointing back to it counts as a cycle.
        var chain = new List<Guid>(); var seen = new HashSet<Guid> { organizationPositionId };
        var current = organizationPositionId;
        // With A→B→C and levelCount 2, the loop returns [B, C]. A level 3 would throw, naming
        // level 3, if C has no manager. Only the managers' active flag is checked, never the
        // starting position's.
        for (var level = 1; level <= levelCount; level++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (!all.TryGetValue(current, out var position) || position.ManagerOrganizationPositionId is not Guid managerId) throw new InvalidOperationException($"{level}. seviye amir pozisyonu tanımlı değil.");
            if (!seen.Add(managerId)) throw new InvalidOperationException("Organizasyon pozisyonu amir zincirinde döngü tespit edildi.");
            if (!all.TryGetValue(managerId, out var manager) || !manager.IsActive) throw new InvalidOperationException("Amir pozisyonu bulunamadı veya aktif değil.");
            chain.Add(managerId); current = managerId;
        }
        return chain;
    }
}
