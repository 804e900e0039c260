/*
 * Pairs each notification event type with email and SMS on/off switches. EventType must be set
 * when a rule is created, and the Rules list starts empty.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record NotificationRuleDto
{
    public required NotificationEventType EventType { get; init; }
    public string EventName { get; init; } = string.Empty;
    public bool SendEmail { get; set; }
    public bool SendSms { get; set; }
}

public record NotificationRulesSettingsDto
{
    public List<NotificationRuleDto> Rules { get; init; } = [];
}
