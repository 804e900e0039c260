/*
 * Declares two operations: reading placeholder strings from a template stream, and rendering a
 * FormTemplateDto with a collection of field value inputs.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IFormTemplateRendererService
{
    Task<IReadOnlyList<string>> ExtractPlaceholdersAsync(
        Stream stream,
        CancellationToken cancellationToken = default);
    Task<FormRenderResultDto> RenderAsync(
        FormTemplateDto template,
        IReadOnlyCollection<FormFieldValueInputDto> values,
        CancellationToken cancellationToken = default);
}
