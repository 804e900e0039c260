using System.Text.RegularExpressions;
using Ebys.Application.Services;
using Microsoft.Extensions.Configuration;

namespace Ebys.Infrastructure.Storage;

/// <summary>
/// Archive object storage in a folder on disk: configuration key Storage:Root, by default a folder
/// "storage" beside the application. Each object is one file at {root}/{bucket}/{yyyy}/{MM}/{guid}.
/// Quarantine is the object's StoredFileObject.Status until inspection, not a place: an object
/// keeps its key. A put is written to a ".part" file and renamed when complete, so a key never
/// names a half-written object.
/// </summary>
public sealed partial class ArchiveObjectStorage : IArchiveObjectStorage
{
    public const string RootKey = "Storage:Root";
    public const string ProviderName = "FileSystem";
    public const string BucketName = "archive";
    private const int BufferSize = 81920;

    private readonly string _bucketRoot;

    public ArchiveObjectStorage(IConfiguration configuration)
    {
        var root = configuration[RootKey];
        if (string.IsNullOrWhiteSpace(root))
            root = Path.Combine(AppContext.BaseDirectory, "storage");
        _bucketRoot = Path.GetFullPath(Path.Combine(root, BucketName));
    }

    public async Task<ArchiveStoredObject> PutQuarantineAsync(string fileName, long declaredLength, Stream content, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(content);
        var now = DateTime.UtcNow;
        // The key is made here and never from the client's file name.
        var objectKey = $"{now:yyyy}/{now:MM}/{Guid.NewGuid():N}";
        var path = PathOf(objectKey);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        var partPath = path + ".part";
        long length;
        try
        {
            await using (var target = new FileStream(partPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, BufferSize, FileOptions.Asynchronous))
            {
                await content.CopyToAsync(target, BufferSize, cancellationToken);
                await target.FlushAsync(cancellationToken);
                length = target.Length;
            }
            File.Move(partPath, path);
        }
        catch
        {
            File.Delete(partPath);
            throw;
        }
        return new ArchiveStoredObject(ProviderName, BucketName, objectKey, length);
    }

    public Task<Stream> OpenReadAsync(string objectKey, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var path = PathOf(objectKey);
        if (!File.Exists(path)) throw new FileNotFoundException("Arşiv nesnesi bulunamadı.", objectKey);
        Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read, BufferSize, FileOptions.Asynchronous);
        return Task.FromResult(stream);
    }

    /// <summary>Deleting a key that holds nothing is not an error, so cleanups may repeat.</summary>
    public Task DeleteAsync(string objectKey, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        File.Delete(PathOf(objectKey));
        return Task.CompletedTask;
    }

    /// <summary>Only keys of the form this storage makes are accepted, so no key leaves the bucket.</summary>
    private string PathOf(string objectKey)
    {
        if (string.IsNullOrEmpty(objectKey) || !KeyPattern().IsMatch(objectKey))
            throw new ArgumentException("Geçersiz arşiv nesne anahtarı.", nameof(objectKey));
        return Path.Combine(_bucketRoot, objectKey.Replace('/', Path.DirectorySeparatorChar));
    }

    [GeneratedRegex("^[0-9]{4}/[0-9]{2}/[0-9a-f]{32}$")]
    private static partial Regex KeyPattern();
}
