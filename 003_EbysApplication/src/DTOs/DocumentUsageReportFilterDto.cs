/*
 * Bundles the criteria for a document usage report; all six members are nullable, so any of them
 * may be left unset.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentUsageReportFilterDto(
    DocumentType? DocumentType,
    Guid? OwnerUserId,
    Guid? DepartmentId,
    DocumentAccessType? AccessType,
    DateTime? DateFrom,
    DateTime? DateTo);
