/*
 * Declares sending one SMS message described by a DTO.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ISmsNotificationSender
{
    Task SendAsync(SendSmsMessageDto message, CancellationToken cancellationToken = default);
}
