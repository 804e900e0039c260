namespace Ebys.Application.Common.Wrappers;

/// <summary>
/// A filter on one property of the queried entity, named by its property path (for example
/// "DelegateeUser.FullName"). Operator is one of eq, neq, contains, startswith, gt, gte, lt, lte;
/// contains is the default. Value is given as text and converted to the property's type.
/// </summary>
public sealed record FilterCondition(string Field, string? Value, string Operator = "contains");
