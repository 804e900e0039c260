/*
 * Saves a notification and queues Pending delivery rows through the same unit of work: one desktop
 * row if the user has a live helper desktop session, plus one row per qualifying mobile
 * installation.
 */
using System.Text.Json;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public static class NotificationOutboxWriter
{
    public static async Task AddAsync(IUnitOfWork uow, Notification notification)
    {
        await uow.Notifications.AddAsync(notification);

        var now = DateTime.UtcNow;
        // A session counts as live only when unrevoked and both expiries fall after the single
        // captured now; any number of live sessions still yields one desktop row.
        if ((await uow.HelperDesktopSessions.FindAsync(x =>
            x.UserId == notification.UserId && x.RevokedAtUtc == null && x.IdleExpiresAtUtc > now && x.AbsoluteExpiresAtUtc > now)).Any())
        {
            await uow.DesktopNotificationOutbox.AddAsync(new DesktopNotificationOutbox
            {
                UserId = notification.UserId,
                NotificationId = notification.Id,
                Status = OutboxStatus.Pending,
                CreatedBy = notification.CreatedBy
            });
        }

        // Serialized once, so every device row shares the same payload.
        var payload = JsonSerializer.Serialize(new { notification.Id, notification.Title, notification.Message, notification.Link });
        var installations = (await uow.MobileDeviceInstallations.FindAsync(x =>
            x.UserId == notification.UserId && x.NotificationsEnabled && x.RevokedAtUtc == null && x.PushToken != null)).ToList();
        // With no qualifying installation, the null placeholder still produces one row whose
        // DeviceInstallationId is null; two installations give two rows.
        if (installations.Count == 0)
            installations.Add(null!);
        foreach (var installation in installations)
        {
            await uow.NotificationOutbox.AddAsync(new NotificationOutbox
            {
                UserId = notification.UserId,
                NotificationId = notification.Id,
                DeviceInstallationId = installation?.Id,
                PayloadJson = payload,
                Status = OutboxStatus.Pending,
                CreatedBy = notification.CreatedBy
            });
        }
    }
}
