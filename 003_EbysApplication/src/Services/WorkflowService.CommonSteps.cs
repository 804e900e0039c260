/*
 * Shared helpers for the workflow steps. They queue user notifications, record workflow actions
 * with the acting user's details, and build official document numbers from a preparation-mode
 * token, an institution code and an SDP code. They also look up a user's current organisational
 * position and approve a pending proxy tied to a document. Every database access goes through the
 * shared unit of work `_uow`, so these writes join whatever the calling step saves.
 */
using System.Linq.Expressions;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;
using Ebys.Domain.Interfaces;

namespace Ebys.Application.Services;

public partial class WorkflowService : IWorkflowService
{
    private static readonly TimeZoneInfo TurkeyTimeZone = ResolveTurkeyTimeZone();

    /// <summary>
    /// Result of ResolveCurrentUserPositionAsync; every part except Title is non-null, because that
    /// method returns null when any other part is missing.
    /// </summary>
    private sealed record ResolvedUserPosition(
        UserPosition UserPosition,
        OrganizationPosition OrganizationPosition,
        Position Position,
        Department Department,
        Title? Title);

    private sealed record ResolvedRouteTarget(
        Guid TargetUserId,
        Guid? TargetDepartmentId,
        DocumentRouteType RouteType,
        string DisplayText,
        string TargetUserName);

    /// <summary>
    /// Builds an unread notification and hands it to the outbox writer with the shared unit of
    /// work, rather than delivering it here.
    /// </summary>
    private async Task CreateNotificationAsync(Guid userId, string title, string message, string? link, string createdBy)
    {
        var notif = new Notification
        {
            UserId = userId,
            Title = title,
            Message = message,
            Link = link,
            IsRead = false,
            CreatedBy = createdBy
        };

        await NotificationOutboxWriter.AddAsync(_uow, notif);
    }

    private async Task LogWorkflowActionAsync(
        Guid documentId,
        Guid userId,
        DocumentWorkflowActionType actionType,
        string? note,
        Guid? signatoryId,
        Guid? targetUserId,
        string createdBy)
    {
        // With no user id the action is dropped silently, and no record is written.
        if (userId == Guid.Empty)
        {
            return;
        }

        // The acting user and position come from the current actor context, not from userId, so
        // records made under a proxy keep who really acted. Background work (a scheduled dispatch)
        // has no actor context; its line is then written under the caller's actor text.
        UserActorContextDto? actorContext = null;
        try
        {
            actorContext = await _userActorService.GetCurrentAsync();
        }
        catch (InvalidOperationException)
        {
            // Background/system work is still logged without an interactive actor context.
        }
        // The target's position is looked up at logging time; if the target has no active
        // position, TargetUserPositionId stays null.
        var targetResolved = targetUserId.HasValue
            ? await ResolveCurrentUserPositionAsync(targetUserId.Value)
            : null;

        // A blank note is stored as null and any other note is trimmed. Without an actor context,
        // every ActedBy field is null except the name, which falls back to createdBy.
        await _uow.DocumentWorkflowActions.AddAsync(new DocumentWorkflowAction
        {
            DocumentId = documentId,
            UserId = userId,
            UserPositionId = actorContext?.ActiveUserPositionId,
            ActionType = actionType,
            Note = string.IsNullOrWhiteSpace(note) ? null : note.Trim(),
            SignatoryId = signatoryId,
            TargetUserId = targetUserId,
            TargetUserPositionId = targetResolved?.UserPosition.Id,
            ActedByUserId = actorContext?.RealUserId,
            ActedByFullName = actorContext?.ActorFullName ?? createdBy,
            ActedByTitle = actorContext?.ActorTitleDisplay,
            ActedByDepartment = actorContext?.ActorDepartmentName,
            ActedByPosition = actorContext?.ActivePositionName,
            CreatedBy = createdBy
        });
    }

    /// <summary>
    /// Example: institution "ab-12" becomes "AB12" and SDP "010.01" stays "010.01". If existing
    /// numbers with that prefix end in "000041" and "000007", the maximum is 41 and the result ends
    /// in "000042". The trailing hyphen in the prefix stops "AB1-" from matching "AB12-".
    /// </summary>
    private async Task<string> GenerateOfficialNumberAsync(DocumentPreparationMode preparationMode, string institutionCode, string sdpCode)
    {
        var inst = NormalizeInstitutionCode(institutionCode);
        var sdp = NormalizeSdpCode(sdpCode);
        var prefix = $"{preparationMode.GetOfficialPrefixToken()}-{inst}-{sdp}-";

        var existingNumbers = await _uow.Documents.FindAsync(d => d.DocumentNumberExternal != null
            && d.DocumentNumberExternal.StartsWith(prefix));

        // Only the last dash-separated piece is read as the sequence; a piece that doesn't parse
        // counts as 0, and with no matches the maximum is 0, so numbering starts at 000001.
        var maxSequence = existingNumbers
            .Select(d => d.DocumentNumberExternal!)
            .Select(x => x.Split('-', StringSplitOptions.RemoveEmptyEntries).LastOrDefault())
            .Select(x => int.TryParse(x, out var n) ? n : 0)
            .DefaultIfEmpty(0)
            .Max();

        // D6 pads to six digits; values above 999999 simply grow longer.
        return $"{prefix}{maxSequence + 1:D6}";
    }

    /// <summary>
    /// Falls back to "000.00" when no id is given, the code isn't found, or its text is blank.
    /// </summary>
    private async Task<string> ResolveSdpCodeAsync(Guid? sdpCodeId)
    {
        if (!sdpCodeId.HasValue)
        {
            return "000.00";
        }

        var sdpCode = await _uow.SdpCodes.GetByIdAsync(sdpCodeId.Value);
        return string.IsNullOrWhiteSpace(sdpCode?.Code) ? "000.00" : sdpCode.Code;
    }

    /// <summary>
    /// Tries, in order: the given letterhead if active, then the active default, then any active
    /// letterhead, then "000000". An inactive chosen letterhead is passed over.
    /// </summary>
    private async Task<string> ResolveInstitutionCodeAsync(Guid? letterheadId)
    {
        if (letterheadId.HasValue)
        {
            var letterhead = await _uow.Letterheads.GetByIdAsync(letterheadId.Value);
            if (letterhead is { IsActive: true })
            {
                return letterhead.InstitutionCode;
            }
        }

        var defaultLetterhead = await _uow.Letterheads.FirstOrDefaultAsync(x => x.IsDefault && x.IsActive);
        if (defaultLetterhead is not null)
        {
            return defaultLetterhead.InstitutionCode;
        }

        var firstActiveLetterhead = await _uow.Letterheads.FirstOrDefaultAsync(x => x.IsActive);
        return firstActiveLetterhead?.InstitutionCode ?? "000000";
    }

    /// <summary>
    /// Uppercases the code and keeps only letters and digits, so it cannot add hyphens to the
    /// dash-separated number; an empty result falls back to "000000".
    /// </summary>
    private static string NormalizeInstitutionCode(string? code)
    {
        if (string.IsNullOrWhiteSpace(code))
        {
            return "000000";
        }

        var upper = code.ToUpperInvariant();
        var normalized = new string(upper.Where(ch => char.IsLetterOrDigit(ch)).ToArray());
        return string.IsNullOrWhiteSpace(normalized) ? "000000" : normalized;
    }

    /// <summary>
    /// Like NormalizeInstitutionCode, but dots are also kept: "010.01-a" becomes "010.01A".
    /// </summary>
    private static string NormalizeSdpCode(string? sdpCode)
    {
        if (string.IsNullOrWhiteSpace(sdpCode))
        {
            return "000.00";
        }

        var upper = sdpCode.ToUpperInvariant();
        var normalized = new string(upper.Where(ch => char.IsLetterOrDigit(ch) || ch == '.').ToArray());
        return string.IsNullOrWhiteSpace(normalized) ? "000.00" : normalized;
    }

    /// <summary>
    /// Finds active assignments whose start is at or before now and whose end, if set, is after
    /// now. It prefers the primary one, then the earliest start. It returns null if no assignment
    /// matches or if its organisation position, position or department is missing.
    /// </summary>
    private async Task<ResolvedUserPosition?> ResolveCurrentUserPositionAsync(Guid userId)
    {
        var now = DateTime.UtcNow;
        var userPositions = await _uow.UserPositions.FindAsync(x =>
            x.UserId == userId &&
            x.Status == UserPositionStatus.Active &&
            x.StartAtUtc <= now &&
            (!x.EndAtUtc.HasValue || x.EndAtUtc > now));

        var userPosition = userPositions
            .OrderByDescending(x => x.IsPrimary)
            .ThenBy(x => x.StartAtUtc)
            .FirstOrDefault();

        if (userPosition is null)
        {
            return null;
        }

        var organizationPosition = await _uow.OrganizationPositions.GetByIdAsync(userPosition.OrganizationPositionId);
        if (organizationPosition is null)
        {
            return null;
        }

        var position = await _uow.Positions.GetByIdAsync(organizationPosition.PositionId);
        var department = await _uow.Departments.GetByIdAsync(organizationPosition.DepartmentId);
        var title = organizationPosition.TitleId.HasValue
            ? await _uow.Titles.GetByIdAsync(organizationPosition.TitleId.Value)
            : null;
        if (position is null || department is null)
        {
            return null;
        }

        return new ResolvedUserPosition(userPosition, organizationPosition, position, department, title);
    }

    /// <summary>
    /// Only the first unapproved proxy linked to this document is considered. It is left alone when
    /// its start date is more than one day before the current local time.
    /// </summary>
    private async Task TryApproveProxyForDocumentAsync(Guid documentId, string performedBy)
    {
        var proxies = await _uow.UserProxies.FindAsync(p => p.ApprovalDocumentId == documentId && !p.IsApproved);
        var proxy = proxies.FirstOrDefault();
        if (proxy is null)
        {
            return;
        }

        if (proxy.StartDate < DateTime.Now.AddDays(-1))
        {
            return;
        }

        await _userProxyService.ApproveAsync(proxy.Id, performedBy);
    }
}
