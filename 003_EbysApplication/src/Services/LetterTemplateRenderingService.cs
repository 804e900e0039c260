/*
 * Parses a letter template's layout JSON into a document DTO and turns raw field values into
 * display text using Turkish culture. TemplateLayoutParser throws on blank or unreadable JSON, and
 * its TryParse turns that into a false result with the message. TemplateValueFormatter chooses a
 * formatter by the field's type and reads optional per-field settings from the field's formatting
 * JSON. Any value that cannot be parsed is returned trimmed but otherwise unchanged.
 */
using System.Globalization;
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Enums;

namespace Ebys.Application.Services;

public sealed class TemplateLayoutParser : ITemplateLayoutParser
{
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web)
    {
        PropertyNameCaseInsensitive = true
    };

    public TemplateLayoutDocumentDto Parse(string layoutJson)
    {
        if (string.IsNullOrWhiteSpace(layoutJson))
        {
            throw new InvalidOperationException("Belge tasarımı boş olamaz.");
        }

        // Malformed JSON throws JsonException here, while the literal text null deserializes to
        // null and the ?? turns it into an error.
        return JsonSerializer.Deserialize<TemplateLayoutDocumentDto>(layoutJson, Options)
               ?? throw new InvalidOperationException("Belge tasarımı okunamadı.");
    }

    /// <summary>
    /// On failure the layout is a new empty DTO rather than null, and error carries the exception
    /// message; other exception types still propagate.
    /// </summary>
    public bool TryParse(string layoutJson, out TemplateLayoutDocumentDto layout, out string error)
    {
        try
        {
            layout = Parse(layoutJson);
            error = null;
            return true;
        }
        catch (Exception exception) when (exception is JsonException or InvalidOperationException)
        {
            layout = new TemplateLayoutDocumentDto();
            error = exception.Message;
            return false;
        }
    }
}

public sealed class TemplateValueFormatter : ITemplateValueFormatter
{
    private static readonly CultureInfo TurkishCulture = CultureInfo.GetCultureInfo("tr-TR");

    public string Format(FormTemplateFieldDto field, string value)
    {
        // A null value becomes empty, and blank values or a null field are returned without any
        // formatting.
        var raw = value?.Trim() ?? string.Empty;

        if (field is null || string.IsNullOrWhiteSpace(raw))
        {
            return raw;
        }

        var settings = ReadSettings(field.FormattingJson);

        return field.FieldType switch
        {
            FormFieldType.Currency => FormatCurrency(raw, settings),
            FormFieldType.Number => FormatNumber(raw, settings),
            FormFieldType.Date => FormatDate(raw, settings, "dd.MM.yyyy"),
            FormFieldType.DateTime => FormatDate(raw, settings, "dd.MM.yyyy HH:mm"),
            FormFieldType.Boolean => IsTruthy(raw) ? "Evet" : "Hayır",
            FormFieldType.MultiSelect => FormatMultiSelect(raw),
            _ => raw
        };
    }

    private static bool IsTruthy(string value)
    {
        // Matching ignores case; any other text, including false, is shown as Hayır.
        return value.Equals("true", StringComparison.OrdinalIgnoreCase)
               || value.Equals("evet", StringComparison.OrdinalIgnoreCase)
               || value.Equals("1", StringComparison.OrdinalIgnoreCase)
               || value.Equals("on", StringComparison.OrdinalIgnoreCase);
    }

    private static string FormatCurrency(string raw, JsonElement? settings)
    {
        if (!TryParseDecimal(raw, out var number))
        {
            return raw;
        }

        // Decimals default to 2 and are clamped to 0..6, so "1234,5" with no settings gives
        // "1.234,50 TL".
        var decimals = ReadInt(settings, "decimals", 2, 0, 6);
        var currency = ReadString(settings, "currency") ?? "TL";
        return (number.ToString($"N{decimals}", TurkishCulture) + " " + currency).Trim();
    }

    private static string FormatNumber(string raw, JsonElement? settings)
    {
        if (!TryParseDecimal(raw, out var number))
        {
            return raw;
        }

        var decimals = ReadInt(settings, "decimals", 0, 0, 6);
        return number.ToString($"N{decimals}", TurkishCulture);
    }

    private static string FormatDate(string raw, JsonElement? settings, string defaultFormat)
    {
        // Turkish culture is tried first so day-first dates read correctly, with invariant culture
        // as the fallback.
        if (!DateTime.TryParse(raw, TurkishCulture, DateTimeStyles.AllowWhiteSpaces, out var date)
            && !DateTime.TryParse(raw, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
        {
            return raw;
        }

        var format = ReadString(settings, "format") ?? defaultFormat;
        return date.ToString(format, TurkishCulture);
    }

    private static string FormatMultiSelect(string raw)
    {
        try
        {
            // Expects a JSON array of strings, so ["a","b"] gives "a, b"; non-JSON text or an
            // array of other kinds is returned as is.
            var values = JsonSerializer.Deserialize<List<string>>(raw);
            return string.Join(", ", values ?? []);
        }
        catch (JsonException)
        {
            return raw;
        }
    }

    private static bool TryParseDecimal(string value, out decimal number)
    {
        // A dot with no comma is read as a decimal point, so "12.5" is 12.5 and "1.234" is 1.234.
        // Otherwise Turkish rules treat the dot as grouping and the comma as decimal, so "1.234,5"
        // is 1234.5. The other culture is tried if the first fails.
        var primary = value.Contains('.') && !value.Contains(',')
            ? CultureInfo.InvariantCulture
            : TurkishCulture;
        var alternate = ReferenceEquals(primary, TurkishCulture) ? CultureInfo.InvariantCulture : TurkishCulture;

        return decimal.TryParse(value, NumberStyles.Number, primary, out number)
               || decimal.TryParse(value, NumberStyles.Number, alternate, out number);
    }

    private static JsonElement? ReadSettings(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return null;
        }

        try
        {
            using var document = JsonDocument.Parse(json);
            // The clone is needed because the document is disposed at the end of the using.
            // Invalid JSON yields null, so every setting falls back to its default.
            return document.RootElement.Clone();
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static int ReadInt(JsonElement? element, string name, int defaultValue, int minimum, int maximum)
    {
        // Missing settings, a missing property or a non-integer value all give the default;
        // otherwise the value is clamped, for example 9 becomes 6.
        if (!element.HasValue || !element.Value.TryGetProperty(name, out var property) || !property.TryGetInt32(out var value))
        {
            return defaultValue;
        }

        return Math.Clamp(value, minimum, maximum);
    }

    private static string ReadString(JsonElement? element, string name)
    {
        // Only JSON strings count; a number or other kind returns null, so callers use their own
        // defaults.
        if (!element.HasValue
            || !element.Value.TryGetProperty(name, out var property)
            || property.ValueKind != JsonValueKind.String)
        {
            return null;
        }

        return property.GetString();
    }
}
