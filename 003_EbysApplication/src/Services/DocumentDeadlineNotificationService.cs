/*
 * Sends email reminders for documents in approval whose deadline, taken as a Turkey-local date, is
 * 3 days away, 1 day away or today. Work happens only when the local time is in the 08:00 hour.
 * For each such document, the users who can act on it are found, and a stored notification record
 * per document, user and reminder kind blocks a repeat email. New records are saved together at
 * the end, and the number of emails sent is returned.
 */
using System.Linq.Expressions;
using System.Net;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public class DocumentDeadlineNotificationService : IDocumentDeadlineNotificationService
{
    /// <summary>
    /// Resolved once per process. If neither time zone id is found, it falls back to UTC.
    /// </summary>
    private static readonly TimeZoneInfo TurkeyTimeZone = ResolveTurkeyTimeZone();

    private readonly IUnitOfWork _uow;
    private readonly IDocumentDeadlineService _deadlineService;
    private readonly IEmailNotificationSender _emailSender;

    public DocumentDeadlineNotificationService(IUnitOfWork uow, IDocumentDeadlineService deadlineService, IEmailNotificationSender emailSender)
    {
        _uow = uow;
        _deadlineService = deadlineService;
        _emailSender = emailSender;
    }

    public async Task<int> ProcessAsync(DateTime utcNow, CancellationToken cancellationToken = default)
    {
        // The kind is forced to Utc because ConvertTimeFromUtc rejects Local-kind values.
        var localNow = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcNow, DateTimeKind.Utc), TurkeyTimeZone);
        // Any call outside the local 08:00 hour returns 0 without touching storage.
        if (localNow.Hour != 8) return 0;

        var today = DateOnly.FromDateTime(localNow);
        var documents = await _uow.Documents.FindAsync(x => x.Status == DocumentStatus.InApproval && x.DeadlineAtUtc.HasValue);
        var sentCount = 0;
        foreach (var document in documents)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var deadline = DateOnly.FromDateTime(TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(document.DeadlineAtUtc!.Value, DateTimeKind.Utc), TurkeyTimeZone));
            var reminderKind = _deadlineService.GetReminderKind(deadline, today);
            if (reminderKind is null) continue;

            foreach (var userId in await ResolveActionableUsersAsync(document))
            {
                // The stored record for this document, user and reminder kind is what stops
                // repeated runs within the hour from emailing the same reminder again.
                var existingNotification = await _uow.DocumentDeadlineNotifications.FirstOrDefaultAsync(x =>
                    x.DocumentId == document.Id && x.UserId == userId && x.ReminderKind == reminderKind.Value);
                if (existingNotification is not null) continue;
                var user = await _uow.Users.GetByIdAsync(userId);
                // Missing, inactive or email-less users are skipped without a record, so they are
                // checked again on the next run.
                if (user is null || !user.IsActive || string.IsNullOrWhiteSpace(user.Email)) continue;
                await _emailSender.SendAsync(new SendEmailMessageDto(
                    user.Email,
                    $"Miat Hatırlatması: {document.DocumentNumber}",
                    BuildHtml(document, deadline, reminderKind.Value)), cancellationToken);
                await _uow.DocumentDeadlineNotifications.AddAsync(new DocumentDeadlineNotification
                {
                    DocumentId = document.Id,
                    UserId = userId,
                    ReminderKind = reminderKind.Value,
                    SentAtUtc = utcNow,
                    CreatedBy = "deadline-notifier"
                });
                sentCount++;
            }
        }
        // Records are only persisted here, after all emails have gone out, and only when at least
        // one was sent.
        if (sentCount > 0) await _uow.SaveChangesAsync(cancellationToken);
        return sentCount;
    }

    /// <summary>
    /// Outgoing documents go to every distinct target of a pending route. Other types go only to
    /// the earliest-ordered pending signatory whose lower-ordered signatories have all signed. For
    /// example, orders 1 Signed, 2 Pending, 3 Pending give the user at order 2, while a non-signed,
    /// non-pending order 1 gives nobody.
    /// </summary>
    private async Task<IReadOnlyCollection<Guid>> ResolveActionableUsersAsync(Document document)
    {
        if (document.DocumentType == DocumentType.OutgoingDocument)
        {
            var routes = await _uow.DocumentRoutes.FindAsync(x => x.DocumentId == document.Id && x.Status == DocumentRouteStatus.Pending);
            return routes.Select(x => x.TargetUserId).Distinct().ToList();
        }
        var signatories = await _uow.DocumentSignatories.FindAsync(x => x.DocumentId == document.Id);
        var ordered = signatories.OrderBy(x => x.Order).ToList();
        var current = ordered.FirstOrDefault(x => x.Status == SignatoryStatus.Pending && !ordered.Any(prev => prev.Order < x.Order && prev.Status != SignatoryStatus.Signed));
        return current is null ? Array.Empty<Guid>() : [current.UserId];
    }

    private static string BuildHtml(Document document, DateOnly deadline, DeadlineReminderKind reminderKind)
    {
        // The default arm covers OnDeadline and any other value.
        var prefix = reminderKind switch
        {
            DeadlineReminderKind.ThreeDaysBefore => "Miat tarihine 3 gün kaldı.",
            DeadlineReminderKind.OneDayBefore => "Miat tarihine 1 gün kaldı.",
            _ => "Belgenin miat tarihi bugün."
        };
        // The document number and subject are HTML-encoded before being placed into the markup.
        return $"<p>{prefix}</p><p><strong>{WebUtility.HtmlEncode(document.DocumentNumber)}</strong> - {WebUtility.HtmlEncode(document.Subject)}</p><p>Miat: {deadline:dd.MM.yyyy}</p>";
    }

    private static TimeZoneInfo ResolveTurkeyTimeZone()
    {
        foreach (var timeZoneId in new[] { "Turkey Standard Time", "Europe/Istanbul" })
        {
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            }
            catch (TimeZoneNotFoundException)
            {
                // Linux/Docker için Windows adı, Windows için IANA adı: diğer geçerli takma adı dene.
            }
        }

        // With the UTC fallback, the 08:00 check and deadline dates are evaluated in UTC.
        return TimeZoneInfo.Utc;
    }
}
