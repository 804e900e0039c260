/*
 * Describes one system setting as a key and value, with its category, encryption flag and last
 * change.
 */
namespace Ebys.Application.DTOs;

public record SystemSettingDto(
    Guid Id,
    string Key,
    string Value,
    string Description,
    string Category,
    bool IsEncrypted,
    DateTime? LastModifiedDate,
    string? LastModifiedByUserName);
