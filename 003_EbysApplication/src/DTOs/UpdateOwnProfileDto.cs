/*
 * Holds required first and last names plus an optional name prefix and phone number.
 */
namespace Ebys.Application.DTOs;

public record UpdateOwnProfileDto(
    string FirstName,
    string LastName,
    string? NamePrefix = null,
    string? PhoneNumber = null);
