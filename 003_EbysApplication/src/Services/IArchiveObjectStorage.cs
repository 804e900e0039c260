/*
 * Stores archive file bytes. Uploads go to quarantine with a declared length and return a stored
 * object, and later reads and deletes address the object by its key string.
 */
namespace Ebys.Application.Services;

public interface IArchiveObjectStorage
{
    Task<ArchiveStoredObject> PutQuarantineAsync(string fileName, long declaredLength, Stream content, CancellationToken cancellationToken = default);
    Task<Stream> OpenReadAsync(string objectKey, CancellationToken cancellationToken = default);
    Task DeleteAsync(string objectKey, CancellationToken cancellationToken = default);
}
