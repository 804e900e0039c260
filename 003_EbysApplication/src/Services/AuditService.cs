/*
 * Records audit events and searches them. LogAsync builds one AuditEvent from its arguments and
 * fills a blank result or event type with a default. It folds the optional details, note, metadata
 * and failure reason into one JSON text through BuildDetailsJson, then saves. SearchAsync runs its
 * text filters through Normalize, so blank filters match everything. It asks the repository for
 * the events that match every filter given, then orders, caps and maps them to DTOs. The two
 * methods share only the injected unit of work and clock, and nothing is kept between calls.
 */
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

/// <summary>
/// Writes audit events through the scope's unit of work. Each LogAsync saves at once, so an event
/// written inside a caller's transaction is committed or rolled back with that transaction.
/// </summary>
public class AuditService : IAuditService
{
    /// <summary>
    /// Web defaults give camelCase property names, so the stored details JSON uses the same naming
    /// as web payloads.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    private readonly IUnitOfWork _uow;
    private readonly IClock _clock;

    public AuditService(IUnitOfWork uow, IClock clock)
    {
        _uow = uow;
        _clock = clock;
    }

    /// <summary>
    /// Only the first five parameters are positional; the rest are optional and can be passed by
    /// name. A null userId is recorded with CreatedBy "system".
    /// </summary>
    public async Task LogAsync(
        string action,
        string targetType,
        Guid? targetId,
        string result,
        Guid? userId,
        string? ipAddress = null,
        string? description = null,
        object? details = null,
        CancellationToken cancellationToken = default,
        string eventType = "UserAction",
        string? correlationId = null,
        string? note = null,
        object? metadata = null,
        string? failureReason = null)
    {
        // OccurredAtUtc is taken from the injected clock at the moment of the call, not from the
        // caller.
        await _uow.AuditEvents.AddAsync(new AuditEvent
        {
            UserId = userId,
            Action = action,
            TargetType = targetType,
            TargetId = targetId,
            Result = string.IsNullOrWhiteSpace(result) ? "Success" : result,
            EventType = string.IsNullOrWhiteSpace(eventType) ? "UserAction" : eventType,
            OccurredAtUtc = _clock.UtcNow,
            CorrelationId = correlationId,
            IpAddress = ipAddress,
            Description = description,
            DetailsJson = BuildDetailsJson(details, note, metadata, failureReason),
            CreatedBy = userId?.ToString() ?? "system"
        });
        // The cancellation token reaches only the save; AddAsync is called without it.
        await _uow.SaveChangesAsync(cancellationToken);
    }

    /// <summary>
    /// Each filter that is null or blank is left out of the predicate. For example, a query giving
    /// only EventType "Login" and FromUtc returns every Login event at or after that time, whatever
    /// its user or target.
    /// </summary>
    public async Task<IReadOnlyList<AuditEventDto>> SearchAsync(AuditQueryDto query, CancellationToken cancellationToken = default)
    {
        var userId = query.UserId;
        // Normalize turns blank text into null so it sets no filter, and trims the rest, so "
        // Login " is compared as "Login".
        var action = Normalize(query.Action);
        var targetType = Normalize(query.TargetType);
        var targetId = query.TargetId;
        var eventType = Normalize(query.EventType);
        var result = Normalize(query.Result);
        var correlationId = Normalize(query.CorrelationId);
        var fromUtc = query.FromUtc;
        var toUtc = query.ToUtc;

        // Both time bounds are inclusive: an event stamped exactly at ToUtc is returned.
        var events = await _uow.AuditEvents.FindAsync(x =>
            (userId == null || x.UserId == userId)
            && (action == null || x.Action == action)
            && (targetType == null || x.TargetType == targetType)
            && (targetId == null || x.TargetId == targetId)
            && (eventType == null || x.EventType == eventType)
            && (result == null || x.Result == result)
            && (correlationId == null || x.CorrelationId == correlationId)
            && (fromUtc == null || x.OccurredAtUtc >= fromUtc)
            && (toUtc == null || x.OccurredAtUtc <= toUtc));

        // The newest events come first; a Take of zero or less returns nothing.
        return events
            .OrderByDescending(x => x.OccurredAtUtc)
            .ThenByDescending(x => x.CreatedDate)
            .Take(Math.Max(0, query.Take))
            .Select(x => new AuditEventDto(
                x.Id,
                x.OccurredAtUtc,
                x.EventType,
                x.Action,
                x.TargetType,
                x.TargetId,
                x.Result,
                x.UserId,
                x.RealUserId,
                x.ProxyId,
                x.IpAddress,
                x.Description,
                x.DetailsJson,
                x.CorrelationId))
            .ToList();
    }

    /// <summary>
    /// Details alone are stored as their own JSON; when any optional extra is given, details and
    /// extras are stored together as one object, leaving out the ones that are null.
    /// </summary>
    private static string? BuildDetailsJson(object? details, string? note, object? metadata, string? failureReason)
    {
        // With no extras, details keep their own shape, and a null details gives a null column
        // rather than the text "null".
        if (note is null && metadata is null && failureReason is null)
            return details is null ? null : JsonSerializer.Serialize(details, JsonOptions);

        // Example: details {a:1} with note "x" is stored as {"details":{"a":1},"note":"x"};
        // metadata and failureReason, being null, are left out.
        var combined = new Dictionary<string, object?>();
        if (details is not null) combined["details"] = details;
        if (note is not null) combined["note"] = note;
        if (metadata is not null) combined["metadata"] = metadata;
        if (failureReason is not null) combined["failureReason"] = failureReason;
        return JsonSerializer.Serialize(combined, JsonOptions);
    }

    /// <summary>
    /// Whitespace-only text counts as no value; anything else is trimmed.
    /// </summary>
    private static string? Normalize(string? value) => string.IsNullOrWhiteSpace(value) ? null : value.Trim();
}
