/*
 * Input for creating a position; only its name is supplied.
 */
namespace Ebys.Application.DTOs;

public record CreatePositionDto(string Name);
