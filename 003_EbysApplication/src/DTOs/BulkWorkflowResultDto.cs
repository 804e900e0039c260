/*
 * Immutable result records for a bulk approval: one outcome per item with a message, plus totals.
 */
namespace Ebys.Application.DTOs;

public record BulkWorkflowApproveItemResultDto(
    Guid SignatoryId,
    Guid DocumentId,
    string DocumentNumber,
    bool Success,
    string Message);

/// <summary>
/// The counts are stored as given, and nothing here ties them to the size or contents of Items.
/// </summary>
public record BulkWorkflowApproveResultDto(
    int TotalCount,
    int SuccessCount,
    int FailedCount,
    List<BulkWorkflowApproveItemResultDto> Items);
