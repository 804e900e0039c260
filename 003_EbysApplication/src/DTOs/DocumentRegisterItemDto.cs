/*
 * Immutable record summarising one document for a register listing; its DocumentDate may be null.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DocumentRegisterItemDto(
    Guid Id,
    string DocumentNumber,
    DateTime? DocumentDate,
    string Subject,
    DocumentType DocumentType,
    DocumentStatus Status,
    DocumentPriority Priority,
    string DepartmentName,
    string OwnerFullName);
