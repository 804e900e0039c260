/*
 * Declares formatting one raw value for a template field into a string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ITemplateValueFormatter
{
    string Format(FormTemplateFieldDto field, string? value);
}
