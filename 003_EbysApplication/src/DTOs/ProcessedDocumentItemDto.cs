/*
 * Immutable record for one action on a document, with domain enums for its type, status and action
 * kind; OfficialNumber and Note may be null.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record ProcessedDocumentItemDto(
    Guid DocumentId,
    string DocumentNumber,
    string? OfficialNumber,
    string Subject,
    DocumentType DocumentType,
    DocumentStatus Status,
    ProcessedDocumentActionType ActionType,
    DateTime ActionDate,
    string? Note);
