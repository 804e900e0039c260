/*
 * Declares recording a system error. The call returns a string.
 */
using Ebys.Application.DTOs;

namespace Ebys.Application.Services;

public interface ISystemErrorRecorder
{
    Task<string> RecordAsync(SystemErrorRecordRequest request, CancellationToken cancellationToken = default);
}
