/*
 * Declares a synchronous render of a form template version plus string-keyed values into a byte
 * array.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IDesignerDocumentRenderer
{
    byte[] Render(
        FormTemplateVersionDto version,
        IReadOnlyDictionary<string, string> values);
}
