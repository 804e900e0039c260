/*
 * Immutable record for one form field option: id, value, label and sort position.
 */
namespace Ebys.Application.DTOs;

public record FormTemplateFieldOptionDto(Guid Id, string Value, string Label, int SortOrder);
