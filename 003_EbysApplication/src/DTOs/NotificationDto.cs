/*
 * Immutable notification record where Link may be null and IsRead is a plain flag.
 */
namespace Ebys.Application.DTOs;

public record NotificationDto(
    Guid Id,
    string Title,
    string Message,
    string? Link,
    bool IsRead,
    DateTime CreatedDate);
