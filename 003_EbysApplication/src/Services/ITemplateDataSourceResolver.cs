/*
 * Declares data source resolution for templates. It resolves one path to a nullable string, or
 * searches options under a root path. Both calls take the requesting user id.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ITemplateDataSourceResolver
{
    Task<string?> ResolveAsync(string path, TemplateResolutionContextDto context, Guid requestingUserId, CancellationToken cancellationToken = default);
    Task<IReadOnlyList<TemplateDataSourceOptionDto>> SearchOptionsAsync(string rootPath, string query, Guid requestingUserId, CancellationToken cancellationToken = default);
}
