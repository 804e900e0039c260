/*
 * Declares validation of template fields and layout JSON for a source mode. It returns the list of
 * issues found. Fields, layout and discovered placeholders may all be null.
 */
using System.Collections.Generic;
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface ITemplateValidationService
{
    IReadOnlyList<TemplateValidationIssueDto> Validate(
        IEnumerable<EditableFormTemplateFieldDto>? fields,
        string? layoutJson,
        FormTemplateSourceMode sourceMode,
        IEnumerable<string>? discoveredPlaceholders = null);
}
