/*
 * Input for creating a title; only its name is supplied.
 */
namespace Ebys.Application.DTOs;

public record CreateTitleDto(string Name);
