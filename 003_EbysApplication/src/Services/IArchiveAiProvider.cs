/*
 * IsEnabled lets a caller skip SuggestAsync, which turns a document's OCR text into suggestions.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface IArchiveAiProvider
{
    bool IsEnabled { get; }
    Task<IReadOnlyList<ArchiveAiSuggestionDto>> SuggestAsync(Guid archiveDocumentId, string ocrText, CancellationToken cancellationToken = default);
}
