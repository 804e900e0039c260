/*
 * Decides whether a template condition holds for a given set of field values. The condition is a
 * JSON tree: a node with a "rules" array is a group whose children are evaluated recursively and
 * combined with "and" or "or", and any other node is a leaf that compares one field's value with
 * an expected string. Text comparisons and number parsing both follow Turkish culture rules.
 */
using System.Globalization;
using System.Text.Json;

namespace Ebys.Application.Services;

public sealed class TemplateConditionEvaluator : ITemplateConditionEvaluator
{
    public bool Evaluate(string? conditionJson, IReadOnlyDictionary<string, string> values)
    {
        // No condition means the template part always applies.
        if (string.IsNullOrWhiteSpace(conditionJson))
        {
            return true;
        }

        try
        {
            using var document = JsonDocument.Parse(conditionJson);
            return EvaluateNode(document.RootElement, values);
        }
        catch (JsonException)
        {
            // Malformed JSON counts as a failed condition rather than throwing.
            return false;
        }
    }

    private static bool EvaluateNode(JsonElement node, IReadOnlyDictionary<string, string> values)
    {
        if (node.TryGetProperty("rules", out var rulesElement) && rulesElement.ValueKind == JsonValueKind.Array)
        {
            // All children are evaluated before combining. An empty array yields true under "and"
            // and false under "or".
            var childResults = rulesElement.EnumerateArray().Select(rule => EvaluateNode(rule, values)).ToList();
            // A missing or non-string combinator, or any value other than "or", falls back to
            // "and".
            var combinator = ReadString(node, "combinator") ?? "and";
            return combinator.Equals("or", StringComparison.OrdinalIgnoreCase)
                ? childResults.Any(x => x)
                : childResults.All(x => x);
        }

        var field = ReadString(node, "field") ?? string.Empty;
        var @operator = ReadString(node, "operator") ?? "equals";
        var expected = ReadString(node, "value") ?? string.Empty;
        // An unknown field or a null value is treated as an empty string, so "isempty" is true for
        // it.
        var actual = values.TryGetValue(field, out var value) ? value ?? string.Empty : string.Empty;
        // With Turkish casing under IgnoreCase, "i" matches "İ" and "ı" matches "I".
        var compareInfo = CultureInfo.GetCultureInfo("tr-TR").CompareInfo;

        // An unrecognised operator makes the leaf false.
        return @operator.ToLowerInvariant() switch
        {
            "equals" => compareInfo.Compare(actual, expected, CompareOptions.IgnoreCase) == 0,
            "notequals" => compareInfo.Compare(actual, expected, CompareOptions.IgnoreCase) != 0,
            "contains" => compareInfo.IndexOf(actual, expected, CompareOptions.IgnoreCase) >= 0,
            "notcontains" => compareInfo.IndexOf(actual, expected, CompareOptions.IgnoreCase) < 0,
            "isempty" => string.IsNullOrWhiteSpace(actual),
            "isnotempty" => !string.IsNullOrWhiteSpace(actual),
            "greaterthan" => CompareNumbers(actual, expected) > 0,
            "lessthan" => CompareNumbers(actual, expected) < 0,
            _ => false
        };
    }

    private static int CompareNumbers(string actual, string expected)
    {
        var culture = CultureInfo.GetCultureInfo("tr-TR");
        if (!decimal.TryParse(actual, NumberStyles.Any, culture, out var actualNumber) ||
            !decimal.TryParse(expected, NumberStyles.Any, culture, out var expectedNumber))
        {
            // If either side fails to parse, both "greaterthan" and "lessthan" come out false.
            // Parsing uses tr-TR separators, so "1.234,5" reads as 1234.5.
            return 0;
        }

        return actualNumber.CompareTo(expectedNumber);
    }

    private static string? ReadString(JsonElement node, string propertyName)
    {
        return node.TryGetProperty(propertyName, out var value) && value.ValueKind == JsonValueKind.String
            ? value.GetString()
            : null;
    }
}
