/*
 * Positional record reporting one service's health status, optional response time, last check time
 * and message.
 */
using Ebys.Domain.Enums;
using System;

namespace Ebys.Application.DTOs
{
    public record ServiceHealthResultDto(
        string ServiceKey,
        string DisplayName,
        ServiceHealthStatus Status,
        long? ResponseTimeMilliseconds,
        DateTime LastCheckedAtUtc,
        string Message
    );
}
