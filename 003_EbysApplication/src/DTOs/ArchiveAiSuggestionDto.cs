using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// One suggestion from the AI provider; FieldKey is set for metadata suggestions only.
/// </summary>
public sealed record ArchiveAiSuggestionDto(
    ArchiveAiSuggestionType SuggestionType,
    string? FieldKey,
    string SuggestedValueJson,
    decimal Confidence,
    string SourcePagesJson,
    string Model,
    string? ModelVersion);
