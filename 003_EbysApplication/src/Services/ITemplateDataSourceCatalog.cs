/*
 * Declares the template data source catalog and a lookup of whether it contains a path.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ITemplateDataSourceCatalog
{
    IReadOnlyList<TemplateDataSourceDescriptor> GetCatalog();
    bool Contains(string path);
}
