/*
 * TestAsync takes the same settings DTO as SaveAsync, so a configuration can be tried without
 * storing it. SaveAsync accepts a null userId, together with an actor name.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IArchiveStorageSettingsService
{
    Task<ArchiveStorageSettingsDto> GetAsync(CancellationToken cancellationToken = default);
    Task SaveAsync(SaveArchiveStorageSettingsDto settings, Guid? userId, string actor, CancellationToken cancellationToken = default);
    Task<ArchiveStorageTestResult> TestAsync(SaveArchiveStorageSettingsDto settings, CancellationToken cancellationToken = default);
}
