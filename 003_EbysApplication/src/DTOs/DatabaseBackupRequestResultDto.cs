/*
 * Reports a backup request's operation id, its status and a message.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record DatabaseBackupRequestResultDto(
    Guid OperationId,
    DatabaseBackupStatus Status,
    string Message);
