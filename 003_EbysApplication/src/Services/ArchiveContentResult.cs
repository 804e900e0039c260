namespace Ebys.Application.Services;

/// <summary>
/// An opened archive file; the caller owns Content and must dispose it.
/// </summary>
public sealed record ArchiveContentResult(
    Stream Content,
    string FileName,
    string ContentType,
    long Length);
