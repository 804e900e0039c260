/*
 * Holds admin settings for additional positions: a default form template and an approval profile.
 * Both calls record the performedBy name and return no result.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IAdditionalPositionConfigurationService
{
    Task SetDefaultTemplateAsync(
        Guid formTemplateId,
        string performedBy,
        CancellationToken cancellationToken = default);

    Task ConfigureApprovalProfileAsync(
        ConfigureAdditionalPositionApprovalDto dto,
        string performedBy,
        CancellationToken cancellationToken = default);
}
