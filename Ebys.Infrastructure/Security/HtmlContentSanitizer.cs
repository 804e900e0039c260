using Ebys.Application.Services;
using Ganss.Xss;

namespace Ebys.Infrastructure.Security;

/// <summary>
/// Cleans user HTML with the HtmlSanitizer package's default allow-lists: scripts, event handler
/// attributes, javascript: URIs and unknown tags are removed; ordinary markup, tables and inline
/// styles stay. One instance serves every call; its configuration is never changed after
/// construction, which keeps Sanitize safe to call from several threads.
/// </summary>
public sealed class HtmlContentSanitizer : IHtmlContentSanitizer
{
    private readonly HtmlSanitizer _sanitizer = new();

    public string Sanitize(string htmlContent)
        => string.IsNullOrEmpty(htmlContent) ? string.Empty : _sanitizer.Sanitize(htmlContent);
}
