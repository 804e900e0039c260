/*
 * Declares sending one email message DTO asynchronously, with an optional cancellation token.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IEmailNotificationSender
{
    Task SendAsync(SendEmailMessageDto message, CancellationToken cancellationToken = default);
}
