/*
 * Declares one mobile signature backend, identified by the operator it serves. It signs a request
 * asynchronously and can report a fingerprint string through an optional callback.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public interface IMobileSignatureProvider
{
    MobileSignatureOperator Operator { get; }

    Task<MobileSignatureProviderResultDto> SignAsync(
        MobileSignatureProviderRequestDto request,
        Action<string>? fingerprintCallback = null,
        CancellationToken cancellationToken = default);
}
