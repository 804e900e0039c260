/*
 * Reads and writes groups of application settings as key/value rows, with one public Get/Save pair
 * per section that hands a section name, and on save a category, to the shared ReadAsync and
 * SaveAsync. Both walk the settings object by reflection through Flatten into slots, load every
 * row for those keys in one query, and then match rows to slots by key. ReadAsync fills a freshly
 * constructed DTO and decrypts secrets with the data protector only on request; SaveAsync adds,
 * updates or deletes rows, commits them with one SaveChangesAsync and then writes a single audit
 * entry.
 */
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;
using Ebys.Application.DTOs;
using Ebys.Domain.Entities;
using Ebys.Domain.Interfaces;
using Microsoft.AspNetCore.DataProtection;

namespace Ebys.Application.Services;

/// <summary>
/// Stores each settings DTO in SystemSettings, one row per property under "{Section}.{Property}"
/// (a nested settings object adds its own name, e.g. "MobileSignature.Turkcell.ApId"; lists are
/// stored as JSON). A property with no row reads as the DTO's default. A string property beside a
/// bool "Has{Name}Configured" flag is a secret: it is stored encrypted, read back only when asked
/// for, and a blank secret on save keeps the stored one.
/// </summary>
public class SystemSettingService : ISystemSettingService
{
    /// <summary>
    /// Web defaults use camelCase names and case-insensitive matching, and the same options serve
    /// both Format and TryParse, so list JSON reads back as it was written.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    private readonly IUnitOfWork _uow;
    private readonly IAuditService _audit;
    private readonly IClock _clock;
    private readonly IDataProtector _protector;

    public SystemSettingService(IUnitOfWork uow, IAuditService audit, IClock clock, IDataProtectionProvider dataProtectionProvider)
    {
        _uow = uow;
        _audit = audit;
        _clock = clock;
        // Only a protector created with this same purpose string can unprotect the stored secrets;
        // under any other purpose Unprotect fails and the secret reads as empty.
        _protector = dataProtectionProvider.CreateProtector("Ebys.SystemSettings");
    }

    /// <summary>
    /// Without includeSecrets the secret strings come back empty, while their Has...Configured
    /// flags still report whether a value is stored.
    /// </summary>
    public Task<MobileSignatureSettingsDto> GetMobileSignatureSettingsAsync(bool includeSecrets = false)
        => ReadAsync<MobileSignatureSettingsDto>("MobileSignature", includeSecrets);

    /// <summary>
    /// The category passed here is written onto every row of the section, and a row found under
    /// another category is rewritten on save.
    /// </summary>
    public Task SaveMobileSignatureSettingsAsync(MobileSignatureSettingsDto settings, Guid? modifiedByUserId, string modifiedBy)
        => SaveAsync("MobileSignature", SettingCategory.ESign, settings, modifiedByUserId, modifiedBy);

    public Task<TimestampSettingsDto> GetTimestampSettingsAsync(bool includePassword = false)
        => ReadAsync<TimestampSettingsDto>("Timestamp", includePassword);

    public Task SaveTimestampSettingsAsync(TimestampSettingsDto settings, Guid? modifiedByUserId, string modifiedBy)
        => SaveAsync("Timestamp", SettingCategory.ESign, settings, modifiedByUserId, modifiedBy);

    public Task<DocumentLayoutSettingsDto> GetDocumentLayoutSettingsAsync()
        => ReadAsync<DocumentLayoutSettingsDto>("DocumentLayout", false);

    public Task SaveDocumentLayoutSettingsAsync(DocumentLayoutSettingsDto settings, Guid? modifiedByUserId, string modifiedBy)
        => SaveAsync("DocumentLayout", SettingCategory.General, settings, modifiedByUserId, modifiedBy);

    public Task<EmailSenderSettingsDto> GetEmailSenderSettingsAsync(bool includePassword = false)
        => ReadAsync<EmailSenderSettingsDto>("Email", includePassword);

    public Task SaveEmailSenderSettingsAsync(EmailSenderSettingsDto settings, Guid? modifiedByUserId, string modifiedBy)
        => SaveAsync("Email", SettingCategory.Email, settings, modifiedByUserId, modifiedBy);

    public Task<SmsSettingsDto> GetSmsSettingsAsync(bool includePassword = false)
        => ReadAsync<SmsSettingsDto>("Sms", includePassword);

    public Task SaveSmsSettingsAsync(SmsSettingsDto settings, Guid? modifiedByUserId, string modifiedBy)
        => SaveAsync("Sms", SettingCategory.Integration, settings, modifiedByUserId, modifiedBy);

    public Task<InstitutionBrandingSettingsDto> GetBrandingSettingsAsync()
        => ReadAsync<InstitutionBrandingSettingsDto>("Branding", false);

    public Task SaveBrandingSettingsAsync(InstitutionBrandingSettingsDto settings, Guid? modifiedByUserId, string modifiedBy)
        => SaveAsync("Branding", SettingCategory.General, settings, modifiedByUserId, modifiedBy);

    public Task<NotificationTemplateSettingsDto> GetNotificationTemplateSettingsAsync()
        => ReadAsync<NotificationTemplateSettingsDto>("NotificationTemplate", false);

    public Task SaveNotificationTemplateSettingsAsync(NotificationTemplateSettingsDto settings, Guid? modifiedByUserId, string modifiedBy)
        => SaveAsync("NotificationTemplate", SettingCategory.Email, settings, modifiedByUserId, modifiedBy);

    public Task<NotificationRulesSettingsDto> GetNotificationRulesSettingsAsync()
        => ReadAsync<NotificationRulesSettingsDto>("NotificationRules", false);

    public Task SaveNotificationRulesSettingsAsync(NotificationRulesSettingsDto settings, Guid? modifiedByUserId, string modifiedBy)
        => SaveAsync("NotificationRules", SettingCategory.General, settings, modifiedByUserId, modifiedBy);

    public Task<SecuritySettingsDto> GetSecuritySettingsAsync()
        => ReadAsync<SecuritySettingsDto>("Security", false);

    public Task SaveSecuritySettingsAsync(SecuritySettingsDto settings, Guid? modifiedByUserId, string modifiedBy)
        => SaveAsync("Security", SettingCategory.Security, settings, modifiedByUserId, modifiedBy);

    public Task<IntegrationSettingsDto> GetIntegrationSettingsAsync(bool includeSecrets = false)
        => ReadAsync<IntegrationSettingsDto>("Integration", includeSecrets);

    public Task SaveIntegrationSettingsAsync(IntegrationSettingsDto settings, Guid? modifiedByUserId, string modifiedBy)
        => SaveAsync("Integration", SettingCategory.Integration, settings, modifiedByUserId, modifiedBy);

    private async Task<T> ReadAsync<T>(string section, bool includeSecrets) where T : new()
    {
        // The new instance supplies the defaults and Flatten walks it, so a nested settings object
        // contributes keys only if the DTO's constructor or initializer creates it.
        var result = new T();
        var slots = Flatten(result, section);
        var keys = slots.Select(x => x.Key).ToList();
        // Grouping before ToDictionary keeps the first row when a key is stored more than once,
        // instead of throwing on the duplicate.
        var rows = (await _uow.SystemSettings.FindAsync(x => keys.Contains(x.Key)))
            .GroupBy(x => x.Key)
            .ToDictionary(x => x.Key, x => x.First());

        foreach (var slot in slots)
        {
            rows.TryGetValue(slot.Key, out var row);
            if (slot.SecretFlag is not null)
            {
                // A secret counts as configured whenever its row has any text, even if that text
                // later fails to decrypt; the flag is then true while the value reads empty.
                var configured = row is not null && !string.IsNullOrEmpty(row.Value);
                slot.SecretFlag.SetValue(slot.Owner, configured);
                slot.Property.SetValue(slot.Owner, includeSecrets && configured ? Unprotect(row!) : string.Empty);
                continue;
            }

            // With no row or an unparsable value, the property keeps its default from new T().
            if (row is not null && TryParse(row.Value, slot.Property.PropertyType, out var value))
                slot.Property.SetValue(slot.Owner, value);
        }

        return result;
    }

    private async Task SaveAsync<T>(string section, SettingCategory category, T settings, Guid? modifiedByUserId, string modifiedBy)
        where T : class
    {
        ArgumentNullException.ThrowIfNull(settings);
        var slots = Flatten(settings, section);
        var keys = slots.Select(x => x.Key).ToList();
        var rows = (await _uow.SystemSettings.FindAsync(x => keys.Contains(x.Key)))
            .GroupBy(x => x.Key)
            .ToDictionary(x => x.Key, x => x.First());
        var now = _clock.UtcNow;
        var changedKeys = new List<string>();

        foreach (var slot in slots)
        {
            rows.TryGetValue(slot.Key, out var row);
            // The value is read from the slot's owner, which for a nested key is the nested object
            // rather than the DTO itself.
            var raw = slot.Property.GetValue(slot.Owner);
            string? value;
            if (slot.SecretFlag is not null)
            {
                // A blank secret means "keep the stored one"; the flag that travels with it is
                // worked out on read and never stored.
                if (raw is not string secret || string.IsNullOrWhiteSpace(secret))
                    continue;
                value = _protector.Protect(secret);
            }
            else
            {
                // Format returns null only for a null property, which leads to the delete branch
                // below.
                value = Format(raw);
            }

            if (value is null)
            {
                // A null value falls back to the DTO default, so its row is removed.
                if (row is not null)
                {
                    _uow.SystemSettings.Delete(row);
                    changedKeys.Add(slot.Key);
                }
                continue;
            }

            if (row is null)
            {
                // A new row is flagged as encrypted only for a secret slot, and Unprotect later
                // relies on that flag to decide whether to decrypt.
                await _uow.SystemSettings.AddAsync(new SystemSetting
                {
                    Key = slot.Key,
                    Value = value,
                    Category = category,
                    IsEncrypted = slot.SecretFlag is not null,
                    LastModifiedDate = now,
                    LastModifiedByUserId = modifiedByUserId,
                    CreatedBy = modifiedBy
                });
                changedKeys.Add(slot.Key);
            }
            else if (row.Value != value || row.Category != category)
            {
                row.Value = value;
                row.Category = category;
                row.IsEncrypted = slot.SecretFlag is not null;
                row.LastModifiedDate = now;
                row.LastModifiedByUserId = modifiedByUserId;
                row.UpdatedBy = modifiedBy;
                row.UpdatedDate = now;
                _uow.SystemSettings.Update(row);
                changedKeys.Add(slot.Key);
            }
        }

        // All adds, updates and deletes are committed together before the audit entry is written,
        // and the entry is written even when no key changed.
        await _uow.SaveChangesAsync();
        // Only key names are audited, never values, so secrets stay out of the audit trail.
        await _audit.LogAsync(
            "SystemSettingsUpdated",
            "SystemSetting",
            null,
            "Success",
            modifiedByUserId,
            description: $"{section} ayarları {modifiedBy} tarafından güncellendi.",
            details: new { Section = section, ChangedKeys = changedKeys, ModifiedBy = modifiedBy },
            eventType: "Configuration");
    }

    private string Unprotect(SystemSetting row)
    {
        // A row not flagged as encrypted is returned as stored, so a plain value in a secret slot
        // still reads back.
        if (!row.IsEncrypted)
            return row.Value;
        try
        {
            return _protector.Unprotect(row.Value);
        }
        catch (CryptographicException)
        {
            // A secret protected under a lost key cannot be read back; it must be entered again.
            return string.Empty;
        }
    }

    /// <summary>
    /// Key is the full dotted row key, Owner is the object that holds Property, and SecretFlag is
    /// the matching Has...Configured property when the slot is a secret.
    /// </summary>
    private sealed record Slot(string Key, object Owner, PropertyInfo Property, PropertyInfo? SecretFlag);

    /// <summary>
    /// The stored slots of a settings object: its simple and list properties, the properties of
    /// nested settings objects, and no Has...Configured flags (they are worked out on read).
    /// </summary>
    private static List<Slot> Flatten(object owner, string prefix)
    {
        var slots = new List<Slot>();
        // Only public instance properties with both a getter and a setter and no indexer
        // parameters are stored; read-only properties are skipped.
        var properties = owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0)
            .ToList();
        // Every bool named Has...Configured is collected, whether or not a matching string
        // property exists, and none of them is stored.
        var flagPropertiesByName = properties
            .Where(x => x.PropertyType == typeof(bool) && x.Name.StartsWith("Has", StringComparison.Ordinal) && x.Name.EndsWith("Configured", StringComparison.Ordinal))
            .ToDictionary(x => x.Name);

        foreach (var property in properties)
        {
            if (flagPropertiesByName.ContainsKey(property.Name))
                continue;

            var key = $"{prefix}.{property.Name}";
            if (IsSimple(property.PropertyType) || IsList(property.PropertyType))
            {
                // Only a string property gets a flag: a property named ApiKey beside a bool
                // HasApiKeyConfigured on the same object becomes a secret, while a non-string
                // property beside such a flag stays plain.
                var flag = property.PropertyType == typeof(string)
                    ? flagPropertiesByName.GetValueOrDefault($"Has{property.Name}Configured")
                    : null;
                slots.Add(new Slot(key, owner, property, flag));
            }
            else if (property.GetValue(owner) is { } nested)
            {
                // Any other class-typed value is walked with the extended key as its prefix; a
                // nested property that is null contributes no keys.
                slots.AddRange(Flatten(nested, key));
            }
        }

        return slots;
    }

    private static bool IsSimple(Type type)
    {
        // Nullable types are unwrapped, so int? or DateTime? count as simple and are stored like
        // their underlying type.
        type = Nullable.GetUnderlyingType(type) ?? type;
        return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
               || type == typeof(DateTime) || type == typeof(Guid) || type == typeof(TimeSpan);
    }

    /// <summary>
    /// String implements IEnumerable of char, so it is excluded here and handled as a simple value.
    /// </summary>
    private static bool IsList(Type type)
        => type != typeof(string) && typeof(System.Collections.IEnumerable).IsAssignableFrom(type);

    /// <summary>
    /// Invariant culture keeps numbers readable by TryParse on any server, so 1.5m becomes "1.5"
    /// and not "1,5". Enums are stored by name, DateTime in the round-trip "O" form that keeps its
    /// Kind, and collections as JSON; the IEnumerable guard keeps a formattable collection out of
    /// the IFormattable arm.
    /// </summary>
    private static string? Format(object? value) => value switch
    {
        null => null,
        string text => text,
        bool flag => flag ? "true" : "false",
        Enum member => member.ToString(),
        DateTime date => date.ToString("O", CultureInfo.InvariantCulture),
        IFormattable formattable when value is not System.Collections.IEnumerable => formattable.ToString(null, CultureInfo.InvariantCulture),
        System.Collections.IEnumerable => JsonSerializer.Serialize(value, value.GetType(), JsonOptions),
        _ => value.ToString()
    };

    /// <summary>
    /// A stored value that no longer parses as the property's type is ignored, so the default
    /// applies instead of the read failing.
    /// </summary>
    private static bool TryParse(string text, Type type, out object? value)
    {
        value = null;
        var target = Nullable.GetUnderlyingType(type) ?? type;
        try
        {
            // Each branch mirrors a Format arm: bool and enum names parse case-insensitively,
            // DateTime keeps the Kind written by "O", lists come from JSON, and the remaining
            // numeric types go through Convert.ChangeType in invariant culture.
            if (target == typeof(string)) value = text;
            else if (target == typeof(bool)) value = bool.Parse(text);
            else if (target.IsEnum) value = Enum.Parse(target, text, true);
            else if (target == typeof(DateTime)) value = DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            else if (target == typeof(Guid)) value = Guid.Parse(text);
            else if (target == typeof(TimeSpan)) value = TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            else if (IsList(target)) value = JsonSerializer.Deserialize(text, target, JsonOptions);
            else value = Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
            // A JSON "null" for a list yields null and returns false, so the default list is kept.
            return value is not null;
        }
        catch (Exception exception) when (exception is FormatException or OverflowException or ArgumentException or JsonException or InvalidCastException or NotSupportedException)
        {
            // Only the listed parse and conversion exceptions are absorbed; any other exception
            // still reaches the caller.
            return false;
        }
    }
}
