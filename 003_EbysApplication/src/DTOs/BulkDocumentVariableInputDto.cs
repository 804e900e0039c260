/*
 * Pairs a variable name with the list of values supplied for it.
 */
namespace Ebys.Application.DTOs;

public record BulkDocumentVariableInputDto(string Name, List<string> Values);
