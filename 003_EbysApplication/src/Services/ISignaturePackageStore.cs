/*
 * Declares a store for signing package content. Each package is bound to a document, a session and
 * an acting user, and has a lifetime. Get, consume and cancel all require the package id together
 * with the same document, session and actor ids.
 */
namespace Ebys.Application.Services;

public interface ISignaturePackageStore
{
    /// <summary>
    /// The actor's position id is optional. The lifetime is given as a TimeSpan.
    /// </summary>
    Task<SignaturePackageData> CreateAsync(
        Guid documentId,
        Guid sessionId,
        Guid actorUserId,
        Guid? actorUserPositionId,
        byte[] content,
        TimeSpan lifetime,
        string createdBy,
        CancellationToken cancellationToken = default);

    Task<SignaturePackageData> GetValidAsync(
        Guid id,
        Guid documentId,
        Guid sessionId,
        Guid actorUserId,
        CancellationToken cancellationToken = default);

    Task ConsumeAsync(
        Guid id,
        Guid documentId,
        Guid sessionId,
        Guid actorUserId,
        CancellationToken cancellationToken = default);

    Task CancelAsync(
        Guid id,
        Guid documentId,
        Guid sessionId,
        Guid actorUserId,
        CancellationToken cancellationToken = default);
}
