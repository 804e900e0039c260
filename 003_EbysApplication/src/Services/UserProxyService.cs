/*
 * Manages delegation records in which one user hands an active position to another user for a date
 * range, gated by an approval document. CreateAsync checks the dates, the users, the position and
 * any overlap. It then adds an HTML approval document, one pending signer taken from the
 * ProxyResponsibleUserId system setting, an unapproved proxy record and a notification, all before
 * a single SaveChangesAsync call. ApproveAsync marks a record approved, CancelAsync lets the
 * delegator remove a record that is not currently in force, and the query methods map records to
 * DTOs. Dates go through NormalizeProxyDate so that comparisons and display use local time.
 */
using System.Net;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class UserProxyService(IUnitOfWork uow) : IUserProxyService
{
    /// <summary>
    /// System setting key whose value must parse as a Guid naming the user who signs every approval
    /// document.
    /// </summary>
    private const string ProxyResponsibleUserIdKey = "ProxyResponsibleUserId";

    public async Task<UserProxyListDto> CreateAsync(UserProxyCreateDto dto, Guid delegatorUserId, string createdBy)
    {
        // Local clock time, compared against dates already normalized to local kind.
        var now = DateTime.Now;
        var startDate = NormalizeProxyDate(dto.StartDate);
        var endDate = NormalizeProxyDate(dto.EndDate);

        // Tarih validasyonu
        if (startDate >= endDate)
            throw new InvalidOperationException("Bitiş tarihi başlangıç tarihinden sonra olmalıdır.");

        // Allows a five-minute grace period for form latency: with now at 10:00 a start of 09:56
        // passes, while 09:54 throws.
        if (startDate < now.AddMinutes(-5))
            throw new InvalidOperationException("Başlangıç tarihi geçmişte olamaz.");

        // Kendine vekalet bırakma kontrolü
        if (dto.DelegateeUserId == delegatorUserId)
            throw new InvalidOperationException("Kendinize vekalet bırakamazsınız.");

        // Kullanıcı kontrolleri
        var delegator = await uow.Users.GetByIdAsync(delegatorUserId)
                        ?? throw new InvalidOperationException("Vekalet bırakan kullanıcı bulunamadı.");

        var delegatee = await uow.Users.GetByIdAsync(dto.DelegateeUserId)
                        ?? throw new InvalidOperationException("Vekalet bırakılacak kullanıcı bulunamadı veya aktif değil.");

        if (!delegatee.IsActive)
            throw new InvalidOperationException("Vekalet bırakılacak kullanıcı aktif değil.");

        // An explicit position id wins. Otherwise the delegator's primary active position is used,
        // and it is null when there is none.
        var delegatedPosition = dto.DelegatedUserPositionId.HasValue
            ? await uow.UserPositions.GetByIdAsync(dto.DelegatedUserPositionId.Value)
            : (await uow.UserPositions.FindAsync(x => x.UserId == delegatorUserId && x.IsPrimary && x.Status == UserPositionStatus.Active)).FirstOrDefault();

        // This also rejects an explicitly chosen position that belongs to another user or is no
        // longer active, so a caller cannot delegate someone else's seat.
        if (delegatedPosition == null || delegatedPosition.UserId != delegatorUserId || delegatedPosition.Status != UserPositionStatus.Active)
            throw new InvalidOperationException("Devredilecek aktif pozisyon bulunamadı.");

        // Çakışma kontrolü (sadece aktif/onay bekleyen kayıtlar)
        var existingProxies = await uow.UserProxies.FindAsync(p => 
            p.DelegatorUserId == delegatorUserId && !p.IsDeleted && p.EndDate > now);
        
        // Standard interval-overlap test on normalized dates. Touching ranges do not conflict: an
        // existing record ending at 12:00 and a new one starting at 12:00 give 12:00 > 12:00,
        // which is false. Only records not yet ended, and not flagged deleted, are considered.
        var hasConflict = existingProxies.Any(p => 
            NormalizeProxyDate(p.StartDate) < endDate && NormalizeProxyDate(p.EndDate) > startDate);
        
        if (hasConflict)
            throw new InvalidOperationException("Bu tarih aralığında zaten aktif veya onay bekleyen bir vekalet kaydınız bulunmaktadır.");

        // Sistem ayarlarından vekalet sorumlusunu oku
        var responsibleUserId = await GetProxyResponsibleUserIdAsync()
                                ?? throw new InvalidOperationException("Sistem ayarlarında vekalet sorumlusu kullanıcı tanımlanmamış. Lütfen yöneticinize başvurun.");

        // The responsible user must exist. A setting that is missing, blank or not a Guid has
        // already been turned into an exception above.
        var responsibleUser = await uow.Users.GetByIdAsync(responsibleUserId)
                              ?? throw new InvalidOperationException("Vekalet sorumlusu kullanıcı bulunamadı.");

        // Unvanları bul
        var delegatorTitle = delegator.TitleId.HasValue
            ? (await uow.Titles.GetByIdAsync(delegator.TitleId.Value))?.Name ?? string.Empty
            : string.Empty;

        // A title is empty when the user has no TitleId or the title row is not found, so the
        // table cells below never receive null.
        var delegateeTitle = delegatee.TitleId.HasValue
            ? (await uow.Titles.GetByIdAsync(delegatee.TitleId.Value))?.Name ?? string.Empty
            : string.Empty;

        var startDateFormatted = FormatProxyDate(startDate);
        var endDateFormatted = FormatProxyDate(endDate);

        // Giden resmi yazı oluştur
        var inboxAccessNote = dto.InboxAccessType == InboxAccessType.All
            ? "tüm gelen kutusu"
            : "vekalet başlangıcından sonra gelen evraklar";

        // Every user-supplied text is HTML-encoded before being placed in the markup. The
        // formatted dates and inboxAccessNote are built here from fixed text and digits and are
        // inserted as they are.
        var content = $"<p>Sayın {WebUtility.HtmlEncode(responsibleUser.DisplayName)},</p>\r\n" +
                      $"<p>Aşağıda bilgileri yer alan vekalet talebi için gerekli onayınızı arz ederim.</p>\r\n" +
                      $"<br/>\r\n" +
                      $"<table border=\"1\" cellpadding=\"8\" cellspacing=\"0\" style=\"border-collapse:collapse;width:100%\">\r\n" +
                      $"  <tr><td><strong>Vekalet Bırakan</strong></td><td>{WebUtility.HtmlEncode(delegator.DisplayName)}</td></tr>\r\n" +
                      $"  <tr><td><strong>Unvan</strong></td><td>{WebUtility.HtmlEncode(delegatorTitle)}</td></tr>\r\n" +
                      $"  <tr><td><strong>Vekalet Alan (Vekil)</strong></td><td>{WebUtility.HtmlEncode(delegatee.DisplayName)}</td></tr>\r\n" +
                      $"  <tr><td><strong>Vekil Unvanı</strong></td><td>{WebUtility.HtmlEncode(delegateeTitle)}</td></tr>\r\n" +
                      $"  <tr><td><strong>Başlangıç Tarihi</strong></td><td>{startDateFormatted}</td></tr>\r\n" +
                      $"  <tr><td><strong>Bitiş Tarihi</strong></td><td>{endDateFormatted}</td></tr>\r\n" +
                      $"  <tr><td><strong>Vekalet Sebebi</strong></td><td>{WebUtility.HtmlEncode(dto.Reason)}</td></tr>\r\n" +
                      $"  <tr><td><strong>Gelen Kutusu Erişimi</strong></td><td>{inboxAccessNote}</td></tr>\r\n" +
                      $"</table>\r\n" +
                      $"<br/>\r\n" +
                      $"<p><em>Bu evrakın imzalanması ile vekalet talebi onaylanmış ve ilgili tarihte aktif hale gelecektir.</em></p>";

        // The number is built from the UTC time to the second. The verification code is the first
        // 12 hex characters of a hyphen-free Guid, upper-cased.
        var approvalDocument = new Document
        {
            DocumentNumber = $"VEKALET-{DateTime.UtcNow:yyyyMMddHHmmss}",
            DocumentType = DocumentType.Internal,
            Status = DocumentStatus.PendingApproval,
            ConfidentialityLevel = ConfidentialityLevel.Normal,
            HeaderType = "Standart",
            Title = "Vekalet Onay Yazısı",
            Subject = $"{delegator.FullName} - {delegatee.FullName} Vekalet Talebi",
            Content = content,
            OwnerUserId = delegatorUserId,
            OwnerUserPositionId = delegatedPosition.Id,
            OwnerOrganizationPositionId = delegatedPosition.OrganizationPositionId,
            VerificationCode = Guid.NewGuid().ToString("N")[..12].ToUpper(),
            CreatedBy = createdBy
        };

        // The document's Id is read right after this add and before any save, both for the
        // signatory and for the proxy's ApprovalDocumentId.
        await uow.Documents.AddAsync(approvalDocument);

        // İmza süreci oluştur (Sistem ayarındaki kullanıcı için)
        var signatory = new DocumentSignatory
        {
            DocumentId = approvalDocument.Id,
            UserId = responsibleUserId,
            SignatoryType = SignatoryType.Signer,
            Status = SignatoryStatus.Pending,
            Order = 1,
            CreatedBy = createdBy
        };

        // Order 1 with a single signer means the responsible user's signature alone completes the
        // approval.
        await uow.DocumentSignatories.AddAsync(signatory);

        // Sorumlu kullanıcının aktif pozisyonunu set et (opsiyonel ama iyi)
        var signatoryPosition = (await uow.UserPositions.FindAsync(x => x.UserId == responsibleUserId && x.IsPrimary && x.Status == UserPositionStatus.Active)).FirstOrDefault();
        // The position fields are set on the already-added instance, before the one save at the
        // end. Without a primary active position they stay unset.
        if (signatoryPosition != null)
        {
            signatory.TargetUserPositionId = signatoryPosition.Id;
            signatory.TargetOrganizationPositionId = signatoryPosition.OrganizationPositionId;
        }

        // UserProxy kaydı oluştur (IsApproved = false)
        var proxy = new UserProxy
        {
            DelegatorUserId = delegatorUserId,
            DelegateeUserId = dto.DelegateeUserId,
            DelegatedUserPositionId = delegatedPosition.Id,
            StartDate = startDate,
            EndDate = endDate,
            Reason = dto.Reason.Trim(),
            InboxAccessType = dto.InboxAccessType,
            ApprovalDocumentId = approvalDocument.Id,
            IsApproved = false,
            CreatedBy = createdBy
        };

        // The record starts unapproved, so the active-delegation query and isCurrentlyActive
        // ignore it until ApproveAsync runs.
        await uow.UserProxies.AddAsync(proxy);

        // Sorumluya bildirim gönder (Bekleyen Evraklarım listesine düşürmek için link gerekli)
        var responsibleNotification = new Notification
        {
            UserId = responsibleUserId,
            Title = "Vekalet Onay Talebi",
            Message = $"{delegator.DisplayName}, {startDateFormatted} - {endDateFormatted} tarihleri arasında {delegatee.DisplayName} kişisine vekalet bırakmak istemektedir. Onayınız beklenmektedir.",
            Link = $"/Workflow/Review/{signatory.Id}",
            IsRead = false,
            CreatedBy = createdBy
        };
        // The notification is queued through the same unit of work, and its Link carries the
        // signatory Id assigned above.
        await NotificationOutboxWriter.AddAsync(uow, responsibleNotification);

        // This is the only save in the method. Every validation above throws before it is reached.
        await uow.SaveChangesAsync();

        // isCurrentlyActive is always false here because the new record is unapproved.
        return MapToListDto(proxy, delegator.DisplayName, delegatee.DisplayName, delegateeTitle);
    }

    /// <summary>
    /// Returns the delegations a user may act on right now, with each delegator's name, title and
    /// position attached.
    /// </summary>
    public async Task<IEnumerable<ActiveProxyContextDto>> GetActiveProxiesForDelegateeAsync(Guid delegateeUserId)
    {
        var now = DateTime.Now;
        // Both bounds are inclusive, so a delegation counts as active at exactly its start and end
        // instants. Unapproved or deactivated records never appear.
        var proxies = await uow.UserProxies.FindAsync(p =>
            p.DelegateeUserId == delegateeUserId &&
            p.IsActive &&
            p.IsApproved &&
            p.StartDate <= now &&
            p.EndDate >= now);

        var result = new List<ActiveProxyContextDto>();

        foreach (var proxy in proxies)
        {
            var delegator = await uow.Users.GetByIdAsync(proxy.DelegatorUserId);
            // Records whose delegator no longer resolves are silently dropped from the result.
            if (delegator == null) continue;

            var delegatorTitle = delegator.TitleId.HasValue
                ? (await uow.Titles.GetByIdAsync(delegator.TitleId.Value))?.Name ?? string.Empty
                : string.Empty;

            result.Add(new ActiveProxyContextDto(
                proxy.Id,
                proxy.DelegatorUserId,
                delegator.DisplayName,
                delegatorTitle,
                NormalizeProxyDate(proxy.StartDate),
                NormalizeProxyDate(proxy.EndDate))
            { DelegatedUserPositionId = proxy.DelegatedUserPositionId });
        }

        return result;
    }

    /// <summary>
    /// Lists every record the user delegated, newest CreatedDate first, with no filter on approval,
    /// deletion or dates.
    /// </summary>
    public async Task<IEnumerable<UserProxyListDto>> GetMyDelegationsAsync(Guid delegatorUserId)
    {
        var proxies = await uow.UserProxies.FindAsync(p => p.DelegatorUserId == delegatorUserId);
        var result = new List<UserProxyListDto>();
        var sorted = proxies.OrderByDescending(p => p.CreatedDate).ToList();

        var delegator = await uow.Users.GetByIdAsync(delegatorUserId);
        // The delegator is looked up once for the whole list. If that user is missing, the name is
        // empty rather than the call failing.
        var delegatorName = delegator?.DisplayName ?? string.Empty;

        foreach (var proxy in sorted)
        {
            var delegatee = await uow.Users.GetByIdAsync(proxy.DelegateeUserId);
            // Records whose delegatee no longer resolves are left out.
            if (delegatee == null) continue;

            var delegateeTitle = delegatee.TitleId.HasValue
                ? (await uow.Titles.GetByIdAsync(delegatee.TitleId.Value))?.Name ?? string.Empty
                : string.Empty;

            result.Add(MapToListDto(proxy, delegatorName, delegatee.DisplayName, delegateeTitle));
        }

        return result;
    }

    /// <summary>
    /// Marks a pending record approved and tells the delegator, in one save. A second call on the
    /// same record throws instead of sending a second notification.
    /// </summary>
    public async Task ApproveAsync(Guid proxyId, string approvedBy)
    {
        var proxy = await uow.UserProxies.GetByIdAsync(proxyId)
                    ?? throw new InvalidOperationException("Vekalet kaydı bulunamadı.");

        if (proxy.IsApproved)
            throw new InvalidOperationException("Bu vekalet zaten onaylanmış.");

        proxy.IsApproved = true;
        proxy.UpdatedBy = approvedBy;
        uow.UserProxies.Update(proxy);

        // Bildirim: Vekalet bırakan talebin onaylandığına dair not düşülür
        var notification = new Notification
        {
            UserId = proxy.DelegatorUserId,
            Title = "Vekalet Talebiniz Onaylandı",
            Message = $"Vekalet talebiniz onaylanmıştır. Vekalet {FormatProxyDate(proxy.StartDate)} tarihinde aktif olacaktır.",
            Link = "/UserProxy",
            IsRead = false,
            CreatedBy = approvedBy
        };
        await NotificationOutboxWriter.AddAsync(uow, notification);

        await uow.SaveChangesAsync();
    }

    /// <summary>
    /// Only the delegator may cancel. A record that is approved and inside its window is refused,
    /// while one that is pending, approved but not yet started, or already ended may be cancelled.
    /// </summary>
    public async Task CancelAsync(Guid proxyId, Guid requestedByUserId, string performedBy)
    {
        var proxy = await uow.UserProxies.GetByIdAsync(proxyId)
                    ?? throw new InvalidOperationException("Vekalet kaydı bulunamadı.");

        if (proxy.DelegatorUserId != requestedByUserId)
            throw new UnauthorizedAccessException("Bu vekalet kaydını iptal etme yetkiniz yok.");

        var now = DateTime.Now;
        // Both bounds are inclusive, as in the active-delegation query. With a window of
        // 09:00–17:00, a request at exactly 17:00 is still refused.
        if (proxy.IsApproved && proxy.StartDate <= now && proxy.EndDate >= now)
            throw new InvalidOperationException("Aktif durumdaki bir vekalet iptal edilemez.");

        proxy.UpdatedBy = performedBy;
        // The record is handed to the repository's Delete before the document lookup. Both changes
        // are written by the single save at the end.
        uow.UserProxies.Delete(proxy);

        // Giden evrağı iptal et
        if (proxy.ApprovalDocumentId != null)
        {
            var doc = await uow.Documents.GetByIdAsync(proxy.ApprovalDocumentId.Value);
            // Only a document still awaiting signature is cancelled. Signed or already cancelled
            // documents are left as they are.
            if (doc != null && doc.Status == DocumentStatus.PendingApproval)
            {
                doc.Status = DocumentStatus.Cancelled;
                doc.UpdatedBy = performedBy;
                uow.Documents.Update(doc);

                var signatories = await uow.DocumentSignatories.FindAsync(
                    s => s.DocumentId == doc.Id && s.Status == SignatoryStatus.Pending);
                // Pending signers receive a note but keep their Pending status. The document's
                // Cancelled status is what changes.
                foreach (var s in signatories)
                {
                    s.Note = "Vekalet talebi iptal edildi.";
                    s.UpdatedBy = performedBy;
                    uow.DocumentSignatories.Update(s);
                }
            }
        }

        await uow.SaveChangesAsync();
    }

    /// <summary>
    /// Returns null when the setting row is missing, its value is blank, or the value does not
    /// parse as a Guid, so the caller has a single case to reject.
    /// </summary>
    private async Task<Guid?> GetProxyResponsibleUserIdAsync()
    {
        var setting = (await uow.SystemSettings.FindAsync(s => s.Key == ProxyResponsibleUserIdKey)).FirstOrDefault();
        if (setting is null || string.IsNullOrWhiteSpace(setting.Value)) return null;

        return Guid.TryParse(setting.Value, out var id) ? id : null;
    }

    private static UserProxyListDto MapToListDto(
        UserProxy proxy,
        string delegatorName,
        string delegateeDisplayName,
        string delegateeTitle)
    {
        // These are the same inclusive bounds as the active-delegation query, but applied to
        // normalized dates.
        var start = NormalizeProxyDate(proxy.StartDate);
        var end = NormalizeProxyDate(proxy.EndDate);
        var now = DateTime.Now;
        // Same inclusive rule as the active-delegation query, applied to normalized dates.
        // Unapproved or deactivated records are never active.
        var isCurrentlyActive = proxy.IsActive && proxy.IsApproved && start <= now && end >= now;

        return new UserProxyListDto(
            proxy.Id,
            delegatorName,
            delegateeDisplayName,
            delegateeTitle,
            start,
            end,
            proxy.Reason,
            proxy.InboxAccessType,
            proxy.IsApproved,
            isCurrentlyActive,
            proxy.ApprovalDocumentId)
        { DelegateeUserId = proxy.DelegateeUserId, DelegatedUserPositionId = proxy.DelegatedUserPositionId };
    }

    /// <summary>
    /// UTC values are converted to local time. Unspecified values keep their clock reading and are
    /// only relabeled Local, so an Unspecified 08:00 stays 08:00.
    /// </summary>
    private static DateTime NormalizeProxyDate(DateTime value)
    {
        return value.Kind switch
        {
            DateTimeKind.Utc => value.ToLocalTime(),
            DateTimeKind.Local => value,
            _ => DateTime.SpecifyKind(value, DateTimeKind.Local)
        };
    }

    private static string FormatProxyDate(DateTime value)
    {
        // Day.month.year with 24-hour hours and minutes. Seconds are dropped, so two times within
        // the same minute print the same.
        return NormalizeProxyDate(value).ToString("dd.MM.yyyy HH:mm");
    }
}
