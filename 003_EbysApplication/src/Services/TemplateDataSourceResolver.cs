/*
 * Turns dotted template placeholder paths into display strings, and lists pickable options for the
 * three selectable roots: user, department and document. ResolveAsync trims the path and
 * dispatches on its prefix to form values, the system clock, or one of four entity resolvers. Each
 * resolver loads related entities through the unit of work, then maps the lowercased path to a
 * single field in a switch, and unknown fields yield null. SearchOptionsAsync filters the same
 * three roots in memory by the query text. Document access is checked through the permission
 * service and CanViewDocumentAsync: resolving an unviewable document throws, while searching skips
 * it.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Interfaces;
using System.Globalization;

namespace Ebys.Application.Services;

public sealed class TemplateDataSourceResolver : ITemplateDataSourceResolver
{
    /// <summary>
    /// Gives repository access for users, departments, titles, positions, user positions and
    /// documents, all read here and never written.
    /// </summary>
    private readonly IUnitOfWork _uow;
    private readonly IUserActorService _userActorService;
    private readonly IDocumentService _documentService;
    private readonly IPermissionService _permissionService;

    public TemplateDataSourceResolver(
        IUnitOfWork uow,
        IUserActorService userActorService,
        IDocumentService documentService,
        IPermissionService permissionService)
    {
        _uow = uow;
        _userActorService = userActorService;
        _documentService = documentService;
        _permissionService = permissionService;
    }

    public async Task<string?> ResolveAsync(
        string path,
        TemplateResolutionContextDto context,
        Guid requestingUserId,
        CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // A null path becomes empty, matches no prefix and ends at the final return null.
        var normalized = path?.Trim() ?? string.Empty;

        if (normalized.StartsWith("form.", StringComparison.OrdinalIgnoreCase))
        {
            // Drops the five characters of "form.", so "form.Ad" looks up key "Ad" ignoring case;
            // if keys differ only by case, the first one in enumeration order wins.
            var key = normalized[5..];
            return context.FormValues.FirstOrDefault(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase)).Value;
        }

        if (normalized.Equals("system.currentDate", StringComparison.OrdinalIgnoreCase))
        {
            // Uses Turkey local time rather than server time, formatted as two-digit day,
            // two-digit month and four-digit year separated by dots.
            return GetTurkeyNow().ToString("dd.MM.yyyy", CultureInfo.GetCultureInfo("tr-TR"));
        }

        if (normalized.Equals("system.currentDateTime", StringComparison.OrdinalIgnoreCase))
        {
            return GetTurkeyNow().ToString("dd.MM.yyyy HH:mm", CultureInfo.GetCultureInfo("tr-TR"));
        }

        if (normalized.StartsWith("currentActor.", StringComparison.OrdinalIgnoreCase))
        {
            return await ResolveCurrentActorAsync(normalized, cancellationToken);
        }

        if (normalized.StartsWith("selectedUser.", StringComparison.OrdinalIgnoreCase))
        {
            return await ResolveSelectedUserAsync(normalized, context.SelectedUserId, cancellationToken);
        }

        if (normalized.StartsWith("selectedDepartment.", StringComparison.OrdinalIgnoreCase))
        {
            return await ResolveDepartmentAsync(normalized, context.SelectedDepartmentId, cancellationToken);
        }

        if (normalized.StartsWith("document.", StringComparison.OrdinalIgnoreCase))
        {
            return await ResolveDocumentAsync(
                normalized,
                context.DocumentId,
                requestingUserId,
                cancellationToken);
        }

        // Any path whose prefix is not listed above resolves to null rather than failing.
        return null;
    }

    public async Task<IReadOnlyList<TemplateDataSourceOptionDto>> SearchOptionsAsync(
        string rootPath,
        string? query,
        Guid requestingUserId,
        CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // A null or blank query leaves every candidate in, because each filter starts with
        // IsNullOrWhiteSpace(search).
        var search = query?.Trim();

        // rootPath is compared untrimmed and without its trailing dot, unlike the paths in
        // ResolveAsync.
        if (rootPath.Equals("selectedUser", StringComparison.OrdinalIgnoreCase))
        {
            // Only active users are offered, which matches ResolveSelectedUserAsync returning null
            // for inactive ones; filtering, sorting by display name and the cap of 50 happen in
            // memory after the load.
            var users = await _uow.Users.FindAsync(x => x.IsActive);
            return users
                .Where(x => string.IsNullOrWhiteSpace(search)
                            || x.DisplayName.Contains(search, StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x.DisplayName)
                .Take(50)
                .Select(x => new TemplateDataSourceOptionDto(x.Id, x.DisplayName))
                .ToList();
        }

        if (rootPath.Equals("selectedDepartment", StringComparison.OrdinalIgnoreCase))
        {
            // A department matches on its name or on its optional code, and the code is shown as
            // the option description.
            var departments = await _uow.Departments.GetAllAsync();
            return departments
                .Where(x => string.IsNullOrWhiteSpace(search)
                            || x.Name.Contains(search, StringComparison.OrdinalIgnoreCase)
                            || (x.Code?.Contains(search, StringComparison.OrdinalIgnoreCase) ?? false))
                .OrderBy(x => x.Name)
                .Take(50)
                .Select(x => new TemplateDataSourceOptionDto(x.Id, x.Name)
                {
                    Description = x.Code
                })
                .ToList();
        }

        if (rootPath.Equals("document", StringComparison.OrdinalIgnoreCase))
        {
            // The view-all permission is fetched once and passed to every per-document visibility
            // check below.
            var hasViewAllPermission = await _permissionService.HasPermissionAsync(
                requestingUserId,
                "Document.ViewAll",
                cancellationToken);
            var documents = await _uow.Documents.GetAllAsync();
            // Only the newest 100 text matches are checked for visibility, so fewer than 50
            // options can come back. For example, if 70 of those 100 are hidden, 30 are returned
            // even when older visible matches exist.
            var filteredDocuments = documents
                .Where(x => string.IsNullOrWhiteSpace(search)
                            || x.DocumentNumber.Contains(search, StringComparison.OrdinalIgnoreCase)
                            || (x.DocumentNumberExternal?.Contains(search, StringComparison.OrdinalIgnoreCase) ?? false)
                            || x.Title.Contains(search, StringComparison.OrdinalIgnoreCase)
                            || x.Subject.Contains(search, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(x => x.CreatedDate)
                .Take(100)
                .ToList();
            var options = new List<TemplateDataSourceOptionDto>();
            foreach (var document in filteredDocuments)
            {
                if (!await _documentService.CanViewDocumentAsync(
                        document.Id,
                        requestingUserId,
                        hasViewAllPermission))
                {
                    continue;
                }

                // The label prefers the external document number and falls back to the internal
                // one, the same choice document.number makes when resolving.
                options.Add(new TemplateDataSourceOptionDto(
                    document.Id,
                    document.DocumentNumberExternal ?? document.DocumentNumber)
                {
                    Description = document.Subject
                });

                // Stops once 50 visible documents are collected, which avoids visibility checks on
                // the remaining candidates.
                if (options.Count == 50)
                {
                    break;
                }
            }

            return options;
        }

        // Roots other than the three above get an empty list instead of an error.
        return Array.Empty<TemplateDataSourceOptionDto>();
    }

    /// <summary>
    /// Loads the effective user, that user's department and its parent, plus the active position,
    /// before the requested field is known. Name, title, position and department name come straight
    /// from the actor object; the loaded entities serve only code, parent name and start date.
    /// </summary>
    private async Task<string?> ResolveCurrentActorAsync(string path, CancellationToken cancellationToken)
    {
        var actor = await _userActorService.GetCurrentAsync(cancellationToken);
        // If the effective user or their department is missing, the department-based fields
        // resolve to null instead of throwing.
        var effectiveUser = await _uow.Users.GetByIdAsync(actor.EffectiveUserId);
        var department = effectiveUser?.DepartmentId is { } departmentId
            ? await _uow.Departments.GetByIdAsync(departmentId)
            : null;
        var parentDepartment = department?.ParentDepartmentId is { } parentDepartmentId
            ? await _uow.Departments.GetByIdAsync(parentDepartmentId)
            : null;
        var activePosition = actor.ActiveUserPositionId is { } activePositionId
            ? await _uow.UserPositions.GetByIdAsync(activePositionId)
            : null;

        // Lowercasing with the invariant culture lets "currentActor.FullName" and
        // "CURRENTACTOR.FULLNAME" hit the same case.
        return path.ToLowerInvariant() switch
        {
            "currentactor.fullname" => actor.EffectiveFullName,
            "currentactor.title" => actor.EffectiveTitleName,
            "currentactor.position" => actor.ActivePositionName,
            "currentactor.department.name" => actor.EffectiveDepartmentName,
            "currentactor.department.code" => department?.Code,
            "currentactor.department.parent.name" => parentDepartment?.Name,
            "currentactor.positionstartdate" =>
                activePosition?.StartAtUtc.ToString("dd.MM.yyyy", CultureInfo.GetCultureInfo("tr-TR")),
            _ => null
        };
    }

    private async Task<string?> ResolveSelectedUserAsync(
        string path,
        Guid? userId,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // Without a selected user in the context, every selectedUser field is null.
        if (!userId.HasValue)
        {
            return null;
        }

        var user = await _uow.Users.GetByIdAsync(userId.Value);
        // An inactive user resolves like a missing one, so templates cannot pull data for
        // deactivated accounts.
        if (user is null || !user.IsActive)
        {
            return null;
        }

        // Title, position and department are optional references on the user; each one missing
        // yields null for its field only.
        var title = user.TitleId is { } titleId
            ? await _uow.Titles.GetByIdAsync(titleId)
            : null;
        var position = user.PositionId is { } positionId
            ? await _uow.Positions.GetByIdAsync(positionId)
            : null;
        var department = user.DepartmentId is { } departmentId
            ? await _uow.Departments.GetByIdAsync(departmentId)
            : null;

        return path.ToLowerInvariant() switch
        {
            "selecteduser.fullname" => user.DisplayName,
            "selecteduser.firstname" => user.FirstName,
            "selecteduser.lastname" => user.LastName,
            "selecteduser.title" => title?.Name,
            "selecteduser.position" => position?.Name,
            "selecteduser.department.name" => department?.Name,
            "selecteduser.department.code" => department?.Code,
            _ => null
        };
    }

    private async Task<string?> ResolveDepartmentAsync(
        string path,
        Guid? departmentId,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // Without a selected department in the context, every selectedDepartment field is null.
        if (!departmentId.HasValue)
        {
            return null;
        }

        var department = await _uow.Departments.GetByIdAsync(departmentId.Value);
        if (department is null)
        {
            return null;
        }

        var parentDepartment = department.ParentDepartmentId is { } parentDepartmentId
            ? await _uow.Departments.GetByIdAsync(parentDepartmentId)
            : null;
        // The manager is an optional user reference, and selecteddepartment.manager gives that
        // user's display name.
        var manager = department.ManagerUserId is { } managerUserId
            ? await _uow.Users.GetByIdAsync(managerUserId)
            : null;

        return path.ToLowerInvariant() switch
        {
            "selecteddepartment.name" => department.Name,
            "selecteddepartment.code" => department.Code,
            "selecteddepartment.parent.name" => parentDepartment?.Name,
            "selecteddepartment.manager" => manager?.DisplayName,
            _ => null
        };
    }

    private async Task<string?> ResolveDocumentAsync(
        string path,
        Guid? documentId,
        Guid requestingUserId,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // Without a document in the context, nothing is checked and null is returned.
        if (!documentId.HasValue)
        {
            return null;
        }

        // Access is checked before the document is loaded, so a forbidden document throws
        // InvalidOperationException even for unknown field names.
        var hasViewAllPermission = await _permissionService.HasPermissionAsync(
            requestingUserId,
            "Document.ViewAll",
            cancellationToken);
        var canView = await _documentService.CanViewDocumentAsync(
            documentId.Value,
            requestingUserId,
            hasViewAllPermission);
        if (!canView)
        {
            throw new InvalidOperationException("Seçilen evraka erişim yetkiniz yok.");
        }

        // A document that passes the check but no longer loads resolves to null.
        var document = await _documentService.GetByIdAsync(documentId.Value);
        if (document is null)
        {
            return null;
        }

        return path.ToLowerInvariant() switch
        {
            "document.number" => document.DocumentNumberExternal ?? document.DocumentNumber,
            "document.date" => document.DocumentDate?.ToString("dd.MM.yyyy", CultureInfo.GetCultureInfo("tr-TR")),
            "document.subject" => document.Subject,
            "document.title" => document.Title,
            "document.type" => document.DocumentType.ToString(),
            "document.confidentiality" => document.ConfidentialityLevel.ToString(),
            _ => null
        };
    }

    private static DateTime GetTurkeyNow()
    {
        // Windows and other systems name the Turkey zone differently, so the id is chosen by
        // operating system; FindSystemTimeZoneById throws if the host lacks that zone.
        var timeZone = TimeZoneInfo.FindSystemTimeZoneById(
            OperatingSystem.IsWindows() ? "Turkey Standard Time" : "Europe/Istanbul");
        return TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZone);
    }
}
