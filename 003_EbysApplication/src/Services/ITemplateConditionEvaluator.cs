/*
 * Declares evaluating a JSON condition against named string values.
 */
namespace Ebys.Application.Services;

public interface ITemplateConditionEvaluator
{
    bool Evaluate(string conditionJson, IReadOnlyDictionary<string, string> values);
}
