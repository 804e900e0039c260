namespace Ebys.Application.DTOs;

/// <summary>
/// Gonderilecek e-posta mesaji.
/// </summary>
/// <param name="ToEmail">Alici e-posta adresi.</param>
/// <param name="Subject">E-posta konusu.</param>
/// <param name="HtmlBody">HTML govde.</param>
public record SendEmailMessageDto(string ToEmail, string Subject, string HtmlBody);

/// <summary>
/// Gonderilecek SMS mesaji.
/// </summary>
/// <param name="PhoneNumber">Telefon numarasi.</param>
/// <param name="Message">SMS govdesi.</param>
public record SendSmsMessageDto(string PhoneNumber, string Message);
