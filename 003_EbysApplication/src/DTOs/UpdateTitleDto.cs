/*
 * Input for renaming the title identified by Id.
 */
namespace Ebys.Application.DTOs;

public record UpdateTitleDto(Guid Id, string Name);
