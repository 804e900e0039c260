/*
 * Input for renaming the position identified by Id.
 */
namespace Ebys.Application.DTOs;

public record UpdatePositionDto(Guid Id, string Name);
