/*
 * Extracts content from a document entity together with its attachments and its metadata search
 * items, and returns it as one result DTO.
 */
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;

namespace Ebys.Application.Services;

public interface IContentExtractionService
{
    Task<ContentExtractionResultDto> ExtractAsync(
        Document document,
        IReadOnlyCollection<DocumentAttachment> attachments,
        IReadOnlyCollection<DocumentMetadataSearchItemDto> metadataItems,
        CancellationToken cancellationToken = default);
}
