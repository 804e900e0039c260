namespace Ebys.Application.Services;

/// <summary>
/// ETags of archive records: the entity's RowVersion as Base64. A client echoes the ETag it read,
/// and a write is refused when the record has changed since.
/// </summary>
public static class ArchiveEtags
{
    public static string ToETag(byte[]? rowVersion)
        => rowVersion is null || rowVersion.Length == 0 ? string.Empty : Convert.ToBase64String(rowVersion);

    /// <summary>
    /// Accepts the tag with or without the HTTP quotes and weak prefix (W/"..."). A missing tag
    /// matches only a record that has no version yet.
    /// </summary>
    public static void EnsureMatches(byte[]? rowVersion, string? etag)
    {
        if (!string.Equals(ToETag(rowVersion), Normalize(etag), StringComparison.Ordinal))
            throw new InvalidOperationException("Kayıt siz okuduktan sonra değiştirilmiş. Lütfen yenileyip tekrar deneyin.");
    }

    private static string Normalize(string? etag)
    {
        var value = etag?.Trim() ?? string.Empty;
        if (value.StartsWith("W/", StringComparison.Ordinal)) value = value[2..];
        return value.Trim('"');
    }
}
