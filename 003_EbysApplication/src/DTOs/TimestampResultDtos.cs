/*
 * Immutable records reporting a timestamp server connection test result and the remaining credit.
 */
namespace Ebys.Application.DTOs;

public record TimestampConnectionTestResultDto(
    bool IsSuccessful,
    DateTime TimestampDate,
    string TimestampServer,
    long RemainingCredit);

public record TimestampCreditResultDto(long RemainingCredit);
