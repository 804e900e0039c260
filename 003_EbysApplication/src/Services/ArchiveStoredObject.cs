namespace Ebys.Application.Services;

/// <summary>
/// Where the storage put an object, and its measured length in bytes.
/// </summary>
public sealed record ArchiveStoredObject(
    string Provider,
    string Bucket,
    string ObjectKey,
    long Length);
