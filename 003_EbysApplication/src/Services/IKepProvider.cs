using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

/// <summary>
/// One registered e-mail (KEP) provider, picked by its code through IKepProviderFactory.
/// </summary>
public interface IKepProvider
{
    /// <summary>
    /// The provider code a KepConfiguration names (e.g. "PTTKEP").
    /// </summary>
    string Code { get; }

    /// <summary>
    /// Hands the package to the provider, which builds the message to be signed and keeps it under
    /// the returned provider message id; MimeHashBase64 is the SHA-256 of that message.
    /// </summary>
    Task<KepPrepareResultDto> PrepareAsync(
        KepProviderContextDto context,
        KepPrepareRequestDto request,
        CancellationToken cancellationToken = default);
}
