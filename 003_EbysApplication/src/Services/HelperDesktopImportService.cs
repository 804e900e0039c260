/*
 * Immutable records carrying helper desktop import data: an incoming upload with raw bytes,
 * per-file metadata, a stored file with its bytes, batch and action, and a batch summary listing
 * its files' metadata.
 */
using System.Security.Cryptography;
using System.Text.Json;
using FluentValidation;
using Ebys.Domain.Entities;

namespace Ebys.Application.Services;

public sealed record HelperDesktopImportUpload(string FileName, string? ContentType, byte[] Content, int Order);
public sealed record HelperDesktopImportFileMetadata(Guid Id, string FileName, string FileExtension, string? ContentType, long FileSizeBytes, int Order, string ContentSha256);
public sealed record HelperDesktopImportFileContent(Guid Id, Guid BatchId, HelperDesktopImportAction Action, string FileName, string FileExtension, string? ContentType, long FileSizeBytes, int Order, byte[] Content, string ContentSha256);
/// <summary>
/// The batch holds metadata only; of the per-file records, only HelperDesktopImportFileContent
/// carries the bytes.
/// </summary>
public sealed record HelperDesktopImportBatchContent(Guid Id, Guid UserId, HelperDesktopImportAction Action, DateTime ExpiresAtUtc, IReadOnlyList<HelperDesktopImportFileMetadata> Files);
