/*
 * Declares the QR login handshake. A challenge is created for a user and a web session. The
 * scanning side previews or consumes it by request id and code. The web side then queries its
 * status.
 */
namespace Ebys.Application.Services;

public interface IMobileQrLoginService
{
    Task<MobileQrLoginChallenge> CreateAsync(Guid userId, Guid webSessionId, CancellationToken cancellationToken = default);

    /// <summary>QR taramasi sonrasinda challenge secret'i sahiplenme islemi olmadan gosterilir.</summary>
    Task<MobileQrLoginPreview> PreviewAsync(Guid requestId, string code, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes the same request id and code as PreviewAsync and returns the same preview type.
    /// </summary>
    Task<MobileQrLoginPreview> ConsumeAsync(Guid requestId, string code, CancellationToken cancellationToken = default);

    /// <summary>
    /// Also requires the user and web session ids, not just the request id. The result is nullable.
    /// </summary>
    Task<MobileQrLoginRequestStatus?> GetStatusAsync(Guid requestId, Guid userId, Guid webSessionId, CancellationToken cancellationToken = default);
}
