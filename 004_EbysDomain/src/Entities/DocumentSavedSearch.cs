/*
 * Saved document search owned by a user, with a query, an optional folder, filters and JSON for
 * criteria and result columns.
 */
namespace Ebys.Domain.Entities;

public class DocumentSavedSearch : BaseEntity
{
    public Guid UserId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? Query { get; set; }
    public Guid? FolderId { get; set; }
    public bool PublishedOnly { get; set; }
    /// <summary>
    /// VersionScope and LogicalOperator are plain strings defaulting to "Latest" and "And". Any
    /// other string is not rejected by this class.
    /// </summary>
    public string VersionScope { get; set; } = "Latest";
    public string LogicalOperator { get; set; } = "And";
    public string? CriteriaJson { get; set; }
    public string? ResultColumnsJson { get; set; }
    public string? GroupByField { get; set; }

    public User User { get; set; } = null!;
    public DocumentFolder? Folder { get; set; }
}
