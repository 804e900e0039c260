/*
 * Filters for a document report, each nullable: type, status, owner, department and date range.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentReportFilterDto(
    DocumentType? DocumentType,
    DocumentStatus? Status,
    Guid? OwnerUserId,
    Guid? DepartmentId,
    DateTime? DateFrom,
    DateTime? DateTo);
