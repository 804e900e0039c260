/*
 * Bundles candidate items and OCR queue jobs as two read-only lists for one page.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record SearchIndexAdminPageDto(
    IReadOnlyList<DocumentSearchAdminItemDto> Candidates,
    IReadOnlyList<DocumentOcrQueueItemDto> Jobs);
