/*
 * Records for a document search request and its results: a query with optional filters,
 * string-based criteria, chosen result columns and grouping, plus records describing searchable
 * fields and one page of matching documents.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentSearchQueryDto
{
    public string? Query { get; init; }
    public Guid? FolderId { get; init; }
    public bool? PublishedOnly { get; init; }
    public DocumentType? DocumentType { get; init; }
    public DocumentPriority? Priority { get; init; }
    public bool? CompletedOnly { get; init; }
    public bool? ArchivedOnly { get; init; }
    public DateTime? LastActionFrom { get; init; }
    public DateTime? LastActionTo { get; init; }
    public string? SdpQuery { get; init; }
    public bool IncludeAll { get; init; }
    /// <summary>
    /// These are plain strings, not enums, and default to Latest and And when a caller leaves them
    /// unset.
    /// </summary>
    public string VersionScope { get; init; } = "Latest";
    public string LogicalOperator { get; init; } = "And";
    public IReadOnlyList<DocumentSearchCriterionDto> Criteria { get; init; } = [];
    public IReadOnlyList<string> ResultColumns { get; init; } = [];
    public string? GroupByField { get; init; }
}

/// <summary>
/// Field, operator and value are free strings that this record does not check.
/// </summary>
public record DocumentSearchCriterionDto(string Field, string Operator, string Value);

public record DocumentSearchFieldDto(string Key, string Label, string FieldType, bool IsMetadata);

/// <summary>
/// TotalCount is a separate number; nothing here ties it to Items.Count.
/// </summary>
public record MobileDocumentSearchPageDto(
    IReadOnlyList<DocumentDto> Items,
    int TotalCount);
