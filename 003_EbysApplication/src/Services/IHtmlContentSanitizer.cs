/*
 * Declares a synchronous pass that sanitizes HTML content from one string into another.
 */
namespace Ebys.Application.Services;

public interface IHtmlContentSanitizer
{
    string Sanitize(string htmlContent);
}
