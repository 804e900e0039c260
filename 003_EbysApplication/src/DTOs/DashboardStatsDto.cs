namespace Ebys.Application.DTOs;

/// <summary>
/// Document counts for one user.
/// </summary>
public record DashboardStatsDto(
    int TotalDocuments,
    int DraftDocuments,
    int InApprovalDocuments,
    int ApprovedDocuments,
    int RejectedDocuments,
    int PendingSignatures);
