/*
 * One automation condition: a field, an operator, an optional value and its position.
 */
using Ebys.Domain.Enums;

namespace Ebys.Application.DTOs;

public record AutomationConditionDto(
    Guid? Id,
    AutomationConditionField Field,
    AutomationOperator Operator,
    string? Value,
    int Order);
