/*
 * Two Adapt overloads bring schema fields and form template fields to one
 * DynamicFieldDefinitionDto, mapping their type names onto DynamicFieldDataType. Validate takes
 * such a definition and a raw string, trims it, and sends MultiSelect to ValidateMultiSelect.
 * Otherwise it treats blank input or the literal "null" as empty. Any other value is checked by
 * data type, with limits read through ReadRules and choices through ReadOptions; text-like types
 * fall through to CheckText. Each failure is built by Fail and carries exactly one message.
 */
using System.Globalization;
using System.Net.Mail;
using System.Text.Json;
using System.Text.RegularExpressions;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

/// <summary>
/// Turns schema and form template fields into one definition and validates a typed-in value
/// against it. A valid value comes back as JSON (string, number, boolean, or an array for
/// MultiSelect); an empty optional value comes back as null. Limits are read from the field's
/// ValidationJson: minLength, maxLength and pattern for text, min and max for numbers, minItems
/// and maxItems for MultiSelect.
/// </summary>
public class DynamicFieldEngine : IDynamicFieldEngine
{
    /// <summary>
    /// Tried in order before a general invariant-culture parse. The day-first forms use dots or
    /// slashes, while the dash form is year first.
    /// </summary>
    private static readonly string[] DateFormats = ["yyyy-MM-dd", "dd.MM.yyyy", "dd/MM/yyyy", "d.M.yyyy"];
    private static readonly string[] DateTimeFormats =
        ["yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "dd.MM.yyyy HH:mm:ss", "dd.MM.yyyy HH:mm"];

    public DynamicFieldDefinitionDto Adapt(DynamicSchemaField field)
    {
        ArgumentNullException.ThrowIfNull(field);
        // A stored DataType wins; otherwise the free-form FieldType text names the type.
        var dataType = field.DataType ?? MapFieldType(field.FieldType);
        return new DynamicFieldDefinitionDto(
            field.FieldKey,
            field.Label,
            dataType,
            field.IsRequired,
            field.OptionsJson,
            field.ValidationJson,
            field.DefaultValueJson);
    }

    /// <summary>
    /// Any FormFieldType not listed maps to Text. Fields adapted here have no options JSON, so
    /// Select and MultiSelect built from them accept any value in Validate.
    /// </summary>
    public DynamicFieldDefinitionDto Adapt(FormTemplateField field)
    {
        ArgumentNullException.ThrowIfNull(field);
        var dataType = field.FieldType switch
        {
            FormFieldType.MultilineText => DynamicFieldDataType.LongText,
            FormFieldType.Number => DynamicFieldDataType.Decimal,
            FormFieldType.Currency => DynamicFieldDataType.Currency,
            FormFieldType.Date => DynamicFieldDataType.Date,
            FormFieldType.DateTime => DynamicFieldDataType.DateTime,
            FormFieldType.Checkbox => DynamicFieldDataType.Boolean,
            FormFieldType.Select or FormFieldType.Radio => DynamicFieldDataType.Select,
            FormFieldType.MultiSelect => DynamicFieldDataType.MultiSelect,
            FormFieldType.Person or FormFieldType.User => DynamicFieldDataType.User,
            FormFieldType.Department => DynamicFieldDataType.Department,
            _ => DynamicFieldDataType.Text
        };
        // Form template defaults are plain text, so they are carried as a JSON string.
        return new DynamicFieldDefinitionDto(
            field.Key,
            field.Label,
            dataType,
            field.IsRequired,
            null,
            field.ValidationJson,
            string.IsNullOrEmpty(field.DefaultValue) ? null : JsonSerializer.Serialize(field.DefaultValue));
    }

    /// <summary>
    /// An empty optional value is valid with null JSON, and an empty required value fails. Email,
    /// Phone and Url only check format in the switch and then pass through the text rules.
    /// </summary>
    public DynamicFieldValidationResult Validate(DynamicFieldDefinitionDto field, string? value)
    {
        ArgumentNullException.ThrowIfNull(field);
        var label = string.IsNullOrWhiteSpace(field.Label) ? field.FieldKey : field.Label;
        // Null input becomes empty, and surrounding whitespace never reaches a stored value.
        var text = value?.Trim() ?? string.Empty;
        // MultiSelect runs before the empty check because its emptiness is judged on the parsed
        // list; "[]" or ", ," count as empty.
        if (field.DataType == DynamicFieldDataType.MultiSelect)
            return ValidateMultiSelect(field, label, text);

        // The literal text "null" counts as no value, so it is never stored as a string.
        if (text.Length == 0 || text == "null")
        {
            return field.IsRequired
                ? Fail($"{label} alanı zorunludur.")
                : new DynamicFieldValidationResult(true, null, []);
        }

        var rules = ReadRules(field.ValidationJson);
        switch (field.DataType)
        {
            case DynamicFieldDataType.Integer:
                // Only an optional sign and digits are accepted, so "1,000", "1.0" and "1e3" all
                // fail.
                if (!long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var integer))
                    return Fail($"{label} alanına geçerli bir tam sayı giriniz.");
                // The long widens to decimal for CheckRange. The stored JSON is the bare number,
                // for example -42.
                return CheckRange(label, integer, rules) ?? Ok(JsonSerializer.Serialize(integer));

            case DynamicFieldDataType.Decimal:
            case DynamicFieldDataType.Currency:
                if (!TryParseDecimal(text, out var number))
                    return Fail($"{label} alanına geçerli bir sayı giriniz.");
                // Currency allows at most two decimals: 12.345 fails, while 12.30 passes because
                // rounding leaves it unchanged.
                if (field.DataType == DynamicFieldDataType.Currency && decimal.Round(number, 2) != number)
                    return Fail($"{label} alanı en fazla iki ondalık basamak içerebilir.");
                return CheckRange(label, number, rules) ?? Ok(JsonSerializer.Serialize(number));

            case DynamicFieldDataType.Date:
                // The exact formats are tried first, and the fallback accepts other invariant
                // forms. Either way the time of day is dropped and the value is stored as
                // yyyy-MM-dd.
                if (!DateTime.TryParseExact(text, DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
                    && !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
                    return Fail($"{label} alanına geçerli bir tarih giriniz.");
                return Ok(JsonSerializer.Serialize(date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));

            case DynamicFieldDataType.DateTime:
                if (!DateTime.TryParseExact(text, DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var moment)
                    && !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out moment))
                    return Fail($"{label} alanına geçerli bir tarih ve saat giriniz.");
                // A UTC value, such as input ending in Z read by the fallback, keeps a trailing Z;
                // other values are stored without an offset. Seconds are always written.
                var format = moment.Kind == DateTimeKind.Utc ? "yyyy-MM-ddTHH:mm:ssZ" : "yyyy-MM-ddTHH:mm:ss";
                return Ok(JsonSerializer.Serialize(moment.ToString(format, CultureInfo.InvariantCulture)));

            case DynamicFieldDataType.Boolean:
                // Words are matched after invariant lower-casing, so "YES" and "Evet" pass.
                // Anything unlisted fails rather than defaulting to false, and the stored JSON is
                // the literal true or false.
                bool? flag = text.ToLowerInvariant() switch
                {
                    "true" or "1" or "on" or "yes" or "evet" => true,
                    "false" or "0" or "off" or "no" or "hayır" or "hayir" => false,
                    _ => null
                };
                return flag is null
                    ? Fail($"{label} alanı için evet ya da hayır seçiniz.")
                    : Ok(flag.Value ? "true" : "false");

            case DynamicFieldDataType.Select:
                var options = ReadOptions(field.OptionsJson);
                // Options are matched exactly, case included, so "yes" does not match an option
                // "Yes".
                var option = options.FirstOrDefault(x => string.Equals(x, text, StringComparison.Ordinal));
                // An empty or unreadable option list sets no limit, and the trimmed text itself is
                // stored.
                if (options.Count > 0 && option is null)
                    return Fail($"{label} alanı için listedeki seçeneklerden birini seçiniz.");
                return Ok(JsonSerializer.Serialize(option ?? text));

            case DynamicFieldDataType.Email:
                // The parsed address must equal the input, which rejects forms that wrap the
                // address in a display name.
                if (!MailAddress.TryCreate(text, out var mail) || mail.Address != text)
                    return Fail($"{label} alanına geçerli bir e-posta adresi giriniz.");
                // Break rather than return: a valid address still goes through the length and
                // pattern rules below.
                break;

            case DynamicFieldDataType.Phone:
                // Allows an optional leading +, then digits, spaces, parentheses and hyphens, 7 to
                // 20 characters in all, with at least 7 digits. "(01) 23" passes the length check
                // but fails with only 4 digits.
                if (!Regex.IsMatch(text, @"^\+?[0-9 ()\-]{7,20}$") || text.Count(char.IsDigit) < 7)
                    return Fail($"{label} alanına geçerli bir telefon numarası giriniz.");
                break;

            case DynamicFieldDataType.Url:
                // Only absolute http and https addresses pass; relative paths and other schemes
                // fail.
                if (!Uri.TryCreate(text, UriKind.Absolute, out var uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                    return Fail($"{label} alanına geçerli bir web adresi giriniz.");
                break;
        }

        // Every type without its own return above ends here, including Text, LongText, User and
        // Department.
        return CheckText(label, text, rules) ?? Ok(JsonSerializer.Serialize(text));
    }

    private static DynamicFieldValidationResult ValidateMultiSelect(DynamicFieldDefinitionDto field, string label, string text)
    {
        List<string> values;
        // Input starting with '[' is read as a JSON array of strings; anything else is split on
        // commas, semicolons or line breaks.
        if (text.StartsWith('['))
        {
            try
            {
                // Null and blank entries are dropped and the rest trimmed. An array holding
                // numbers fails to deserialize and is reported as unreadable.
                values = (JsonSerializer.Deserialize<List<string?>>(text) ?? [])
                    .Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x!.Trim()).ToList();
            }
            catch (JsonException)
            {
                return Fail($"{label} alanının seçimleri okunamadı.");
            }
        }
        else
        {
            // A literal "null" entry is dropped, so "A; null; B" gives A and B.
            values = text.Split([',', ';', '\n', '\r'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(x => x != "null").ToList();
        }

        // Duplicates are removed while first order is kept, so "A,A,B" counts as two selections
        // against minItems and maxItems.
        values = values.Distinct(StringComparer.Ordinal).ToList();
        if (values.Count == 0)
        {
            return field.IsRequired
                ? Fail($"{label} alanı zorunludur.")
                : new DynamicFieldValidationResult(true, null, []);
        }

        var options = ReadOptions(field.OptionsJson);
        // Every selection must be an exact option; one unknown value rejects the whole list.
        if (options.Count > 0 && values.Any(x => !options.Contains(x)))
            return Fail($"{label} alanı için yalnızca listedeki seçenekler seçilebilir.");

        var rules = ReadRules(field.ValidationJson);
        // ReadRules lower-cases keys and the set ignores case, so minItems, MINITEMS and minitems
        // all work.
        if (rules.TryGetValue("minitems", out var minItems) && values.Count < minItems)
            return Fail($"{label} alanı için en az {minItems} seçim yapınız.");
        if (rules.TryGetValue("maxitems", out var maxItems) && values.Count > maxItems)
            return Fail($"{label} alanı için en fazla {maxItems} seçim yapılabilir.");
        // The normalized list is stored as a JSON array, for example ["A","B"].
        return Ok(JsonSerializer.Serialize(values));
    }

    private static DynamicFieldValidationResult? CheckText(string label, string text, RuleSet rules)
    {
        // Length counts the UTF-16 characters of the trimmed text.
        if (rules.TryGetValue("minlength", out var minLength) && text.Length < minLength)
            return Fail($"{label} alanı en az {minLength} karakter olmalıdır.");
        if (rules.TryGetValue("maxlength", out var maxLength) && text.Length > maxLength)
            return Fail($"{label} alanı en fazla {maxLength} karakter olabilir.");
        // A match anywhere is enough: pattern "[0-9]+" accepts "ab1" unless the pattern itself is
        // anchored.
        if (rules.Pattern is { } pattern && !MatchesPattern(text, pattern))
            return Fail($"{label} alanının biçimi geçersiz.");
        return null;
    }

    /// <summary>
    /// A pattern that is not a valid expression sets no limit, like unreadable validation JSON.
    /// </summary>
    private static bool MatchesPattern(string text, string pattern)
    {
        try
        {
            // A one-second timeout bounds each match. A timeout throws RegexMatchTimeoutException,
            // which the catch below does not handle.
            return Regex.IsMatch(text, pattern, RegexOptions.None, TimeSpan.FromSeconds(1));
        }
        catch (ArgumentException)
        {
            // An invalid pattern throws ArgumentException and is then treated as a match.
            return true;
        }
    }

    private static DynamicFieldValidationResult? CheckRange(string label, decimal number, IReadOnlyDictionary<string, decimal> rules)
    {
        // Bounds are inclusive: with min 1 and max 10, both 1 and 10 pass and 0 fails.
        if (rules.TryGetValue("min", out var min) && number < min)
            return Fail($"{label} alanı en az {min.ToString(CultureInfo.InvariantCulture)} olmalıdır.");
        if (rules.TryGetValue("max", out var max) && number > max)
            return Fail($"{label} alanı en fazla {max.ToString(CultureInfo.InvariantCulture)} olabilir.");
        return null;
    }

    /// <summary>
    /// A decimal comma is accepted as well as a decimal point ("12,5" and "12.5"), but not both
    /// together, so no thousands separator is guessed.
    /// </summary>
    private static bool TryParseDecimal(string text, out decimal number)
    {
        // "12,5" becomes 12.5. "1,234.5" is left as it is and fails, because no thousands
        // separator is allowed.
        if (text.Contains(',') && !text.Contains('.'))
            text = text.Replace(',', '.');
        // Only a leading sign and a decimal point are allowed; exponents, inner spaces and
        // currency symbols fail.
        return decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number);
    }

    /// <summary>
    /// Holds numeric limits keyed by lower-cased name, plus Pattern, the one rule that is not a
    /// number.
    /// </summary>
    private sealed class RuleSet : Dictionary<string, decimal>
    {
        public RuleSet() : base(StringComparer.OrdinalIgnoreCase) { }
        public string? Pattern { get; set; }
    }

    /// <summary>
    /// Unreadable validation JSON sets no limits, so a malformed definition never blocks input.
    /// </summary>
    private static RuleSet ReadRules(string? validationJson)
    {
        var rules = new RuleSet();
        if (string.IsNullOrWhiteSpace(validationJson))
            return rules;
        try
        {
            using var document = JsonDocument.Parse(validationJson);
            // A root that is not an object, such as an array, is ignored like missing JSON.
            if (document.RootElement.ValueKind != JsonValueKind.Object)
                return rules;
            foreach (var property in document.RootElement.EnumerateObject())
            {
                // Any numeric property becomes a limit under its lower-cased name, so unknown keys
                // are kept but never consulted. A number too large for decimal is skipped.
                if (property.Value.ValueKind == JsonValueKind.Number && property.Value.TryGetDecimal(out var limit))
                    rules[property.Name.ToLowerInvariant()] = limit;
                else if (string.Equals(property.Name, "pattern", StringComparison.OrdinalIgnoreCase))
                    rules.Pattern = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : null;
            }
        }
        catch (JsonException)
        {
        }
        return rules;
    }

    /// <summary>
    /// Options are a JSON array of strings, or of objects whose value (or label) is the option.
    /// </summary>
    private static List<string> ReadOptions(string? optionsJson)
    {
        var options = new List<string>();
        if (string.IsNullOrWhiteSpace(optionsJson))
            return options;
        try
        {
            using var document = JsonDocument.Parse(optionsJson);
            // A root that is not an array gives no options, so Select accepts any value.
            if (document.RootElement.ValueKind != JsonValueKind.Array)
                return options;
            foreach (var item in document.RootElement.EnumerateArray())
            {
                // Objects give their value property, falling back to label. Numbers and other
                // kinds use their JSON text, so 3 becomes "3".
                var option = item.ValueKind switch
                {
                    JsonValueKind.String => item.GetString(),
                    JsonValueKind.Object => ReadProperty(item, "value") ?? ReadProperty(item, "label"),
                    _ => item.ToString()
                };
                // Blank options are skipped and the rest trimmed, so an option " A " matches the
                // input "A".
                if (!string.IsNullOrWhiteSpace(option))
                    options.Add(option.Trim());
            }
        }
        catch (JsonException)
        {
        }
        return options;
    }

    private static string? ReadProperty(JsonElement item, string name)
    {
        // The first property whose name matches, ignoring case, wins.
        foreach (var property in item.EnumerateObject())
        {
            if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
                return property.Value.ToString();
        }
        return null;
    }

    /// <summary>
    /// Reads the schema field's FieldType text: the lower-cased type names the archive definitions
    /// store, plus common form words (number, textarea, checkbox, …). Unknown text is Text.
    /// </summary>
    private static DynamicFieldDataType MapFieldType(string? fieldType)
    {
        // Hyphens and underscores are removed first, so "date-time" and "multi_select" parse as
        // DateTime and MultiSelect.
        var text = (fieldType ?? string.Empty).Trim().Replace("-", string.Empty).Replace("_", string.Empty);
        // The int check keeps numeric text like "3" from being read as an enum value.
        // Enum.IsDefined rejects combined names that parse but name no member.
        if (Enum.TryParse<DynamicFieldDataType>(text, true, out var parsed) && Enum.IsDefined(parsed) && !int.TryParse(text, out _))
            return parsed;
        // "datetime-local" reaches this table as "datetimelocal" and maps to DateTime, and an
        // empty or null type maps to Text.
        return text.ToLowerInvariant() switch
        {
            "textarea" or "multilinetext" or "richtext" => DynamicFieldDataType.LongText,
            "number" or "numeric" or "float" or "double" => DynamicFieldDataType.Decimal,
            "int" or "long" => DynamicFieldDataType.Integer,
            "money" => DynamicFieldDataType.Currency,
            "checkbox" or "bool" or "toggle" => DynamicFieldDataType.Boolean,
            "radio" or "dropdown" or "singlechoice" => DynamicFieldDataType.Select,
            "checkboxlist" or "multichoice" => DynamicFieldDataType.MultiSelect,
            "datetimelocal" => DynamicFieldDataType.DateTime,
            "tel" => DynamicFieldDataType.Phone,
            "person" => DynamicFieldDataType.User,
            _ => DynamicFieldDataType.Text
        };
    }

    /// <summary>
    /// A success carries its JSON and an empty error list.
    /// </summary>
    private static DynamicFieldValidationResult Ok(string json) => new(true, json, []);

    /// <summary>
    /// A failure carries exactly one message and no JSON.
    /// </summary>
    private static DynamicFieldValidationResult Fail(string error) => new(false, null, [error]);
}
