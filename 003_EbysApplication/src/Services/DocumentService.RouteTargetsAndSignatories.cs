/*
 * Part of DocumentService that turns a routing target into a recipient user, and records a
 * document's signatories with a snapshot of their organisational placement. Both methods only read
 * through _uow, except that SaveSignatoriesAsync adds DocumentSignatory entities. It never calls
 * SaveChangesAsync, so the caller must save.
 */
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.DataProtection;

using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public partial class DocumentService : IDocumentService
{
    /// <summary>
    /// When a UserId is given it wins and DepartmentId is ignored. The department id is returned
    /// only for the department-manager route, and is null for a direct user target.
    /// </summary>
    private async Task<(Guid RecipientUserId, Guid? RecipientDepartmentId)> ResolveCreateRouteTargetAsync(CreateDocumentRouteTargetDto target)
    {
        // Birim yöneticisi havalesi: kişi değil, birimin yönetim görevindeki kullanıcı devralır.
        if (target.UserId is null)
        {
            if (target.DepartmentId is null) throw new InvalidOperationException("Havale hedefi seçilmedi.");

            var department = await _uow.Departments.GetByIdAsync(target.DepartmentId.Value)
                ?? throw new InvalidOperationException("Seçilen birim bulunamadı.");

            if (department.ManagerUserId is null)
                throw new InvalidOperationException($"\"{department.Name}\" birimi için birim yöneticisi tanımlı değil.");

            // The manager must exist and be active. Otherwise routing fails with the department's
            // name in the message.
            var manager = await _uow.Users.GetByIdAsync(department.ManagerUserId.Value);
            if (manager is null || !manager.IsActive)
                throw new InvalidOperationException($"\"{department.Name}\" biriminin yöneticisi bulunamadı veya pasif.");

            return (manager.Id, department.Id);
        }

        var user = await _uow.Users.GetByIdAsync(target.UserId.Value);
        if (user is null || !user.IsActive)
            throw new InvalidOperationException("Seçilen kullanıcı bulunamadı veya pasif.");

        return (user.Id, null);
    }


    private async Task SaveSignatoriesAsync(Guid documentId, IEnumerable<CreateDocumentSignatoryDto>? items, string? createdBy)
    {
        // Null items add nothing. Signatories are handled in ascending Order, so they are added in
        // that sequence.
        foreach (var signatory in (items ?? Enumerable.Empty<CreateDocumentSignatoryDto>()).OrderBy(x => x.Order))
        {
            // İmzacı eserin yazıldığı andaki kişisel ünvanı değil, atandığı andaki makam/görev
            // anlık görüntüsünü taşır. Aksi hâlde sonraki görev devri geçmiş imza kaydını değiştirir.
            var userPosition = (await _uow.UserPositions.FindAsync(x =>
                    x.UserId == signatory.UserId &&
                    x.IsPrimary &&
                    x.Status == Ebys.Domain.Enums.UserPositionStatus.Active))
                .OrderByDescending(x => x.StartAtUtc)
                .FirstOrDefault();

            var organizationPosition = userPosition is null
                ? null
                : await _uow.OrganizationPositions.GetByIdAsync(userPosition.OrganizationPositionId);

            var department = organizationPosition is null
                ? null
                : await _uow.Departments.GetByIdAsync(organizationPosition.DepartmentId);

            // The title is looked up only when the organisation position has a TitleId, so the
            // title snapshot can be null even when a position was found.
            var title = organizationPosition?.TitleId is null
                ? null
                : await _uow.Titles.GetByIdAsync(organizationPosition.TitleId.Value);

            var position = organizationPosition is null
                ? null
                : await _uow.Positions.GetByIdAsync(organizationPosition.PositionId);

            // The position name is preferred for the snapshot, with the organisation position's
            // display name as the fallback. Every new signatory starts as Pending.
            await _uow.DocumentSignatories.AddAsync(new DocumentSignatory
            {
                DocumentId = documentId,
                UserId = signatory.UserId,
                TargetUserPositionId = userPosition?.Id,
                TargetOrganizationPositionId = organizationPosition?.Id,
                TargetPositionSnapshot = position?.Name ?? organizationPosition?.DisplayName,
                TargetTitleSnapshot = title?.Name,
                TargetDepartmentSnapshot = department?.Name,
                SignatoryType = signatory.SignatoryType,
                Order = signatory.Order,
                Status = Ebys.Domain.Enums.SignatoryStatus.Pending,
                CreatedBy = createdBy
            });
        }
    }
}
