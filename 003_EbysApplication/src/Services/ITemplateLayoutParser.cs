/*
 * Declares layout JSON parsing. Parse returns the layout directly, while TryParse returns a bool
 * and gives out an error string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ITemplateLayoutParser
{
    TemplateLayoutDocumentDto Parse(string? layoutJson);
    bool TryParse(string? layoutJson, out TemplateLayoutDocumentDto layout, out string error);
}
