/*
 * Positional record carrying one KEP message's direction, status, type, addresses and creation
 * time, plus an optional KEP id, error and linked document that may be null.
 */
using Ebys.Domain.Enums;
using System;

namespace Ebys.Application.DTOs;

public record KepMessageListItemDto(
    Guid Id,
    KepMessageDirection Direction,
    KepMessageStatus Status,
    KepMessageType MessageType,
    string Subject,
    string SenderAddress,
    string RecipientAddress,
    string? KepId,
    string? ErrorMessage,
    Guid? DocumentId,
    DateTime CreatedDate
);
