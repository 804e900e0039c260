/*
 * Immutable request record carrying several signatory ids, one target user id and an optional
 * note.
 */
namespace Ebys.Application.DTOs;

public record BulkWorkflowForwardRequestDto(
    List<Guid> SignatoryIds,
    Guid TargetUserId,
    string? Note);
