/*
 * Declares one immutable row of a document usage report, pairing document and owner details with
 * access and workflow totals.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

/// <summary>
/// The Last* members are nullable, so a row may leave them null.
/// </summary>
public record DocumentUsageReportItemDto(
    Guid DocumentId,
    string DocumentNumber,
    string Subject,
    DocumentType DocumentType,
    string OwnerFullName,
    string OwnerDepartment,
    int AccessCount,
    int UniqueUserCount,
    DateTime? LastAccessedAt,
    string? LastAccessedBy,
    DocumentAccessType? LastAccessType,
    int WorkflowActionCount,
    string? LastWorkflowAction,
    DateTime? LastWorkflowActionAt);
