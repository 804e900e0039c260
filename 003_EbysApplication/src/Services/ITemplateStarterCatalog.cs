/*
 * Declares starter template definitions: all of them, or one by key as a nullable result.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ITemplateStarterCatalog
{
    IReadOnlyList<TemplateStarterDefinitionDto> GetAll();
    TemplateStarterDefinitionDto? GetByKey(string key);
}
