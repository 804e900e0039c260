namespace Ebys.Application.Common;

public static class TurkishEncodingRepair
{
    /// <summary>
    /// Pairs are applied in array order, each to the output of the previous one, so the
    /// whole-phrase entry runs before the single-character entries and the last entry deletes every
    /// remaining "Â".
    /// </summary>
    private static readonly (string From, string To)[] Replacements =
    {
        ("V??RNEK B??LG?? ????LEM ??R??NLER??", "ÖRNEK BİLGİ İŞLEM ÜRÜNLERİ"),
        ("Ã§", "ç"),
        ("Ã\u0087", "Ç"),
        ("Ã¶", "ö"),
        ("Ã\u0096", "Ö"),
        ("Ã¼", "ü"),
        ("Ã\u009C", "Ü"),
        ("ÄŸ", "ğ"),
        ("Äž", "Ğ"),
        ("Ä°", "İ"),
        ("Ä±", "ı"),
        ("ÅŸ", "ş"),
        ("Åž", "Ş"),
        ("â€™", "'"),
        ("â€œ", "\""),
        ("â€\uFFFD", "\""),
        ("â€“", "-"),
        ("â€”", "-"),
        ("Â", string.Empty),
    };

    public static string? Normalize(string? value)
    {
        if (string.IsNullOrEmpty(value))
        {
            // Null and empty input come back unchanged; NormalizeRequired is the variant that
            // turns null into an empty string.
            return value;
        }

        var result = value;
        foreach (var (from, to) in Replacements)
        {
            // Ordinal comparison keeps culture rules, such as Turkish casing of i, out of the
            // matching.
            result = result.Replace(from, to, StringComparison.Ordinal);
        }

        return result;
    }

    public static string NormalizeRequired(string? value)
    {
        return Normalize(value) ?? string.Empty;
    }

    public static bool HasLossyCharacters(string? value)
    {
        // Whitespace-only input counts as not lossy, while any '?' counts as lossy, including a
        // real question mark.
        return !string.IsNullOrWhiteSpace(value)
            && (value.Contains('?') || value.Contains('�'));
    }

    public static string? GetCertificateOwner(string? certificateSubject, string? signerFullName)
    {
        var normalizedCertificateSubject = Normalize(certificateSubject)?.Trim();
        var normalizedSignerFullName = Normalize(signerFullName)?.Trim();
        var commonName = ExtractCommonName(normalizedCertificateSubject);

        // Fallback order: a clean common name, then a clean signer name, then a lossy common name.
        // Example: subject "CN=A?B, O=X" with signer "AB" gives "AB".
        if (!string.IsNullOrWhiteSpace(commonName) && !HasLossyCharacters(commonName))
        {
            return commonName;
        }

        if (!string.IsNullOrWhiteSpace(normalizedSignerFullName) && !HasLossyCharacters(normalizedSignerFullName))
        {
            return normalizedSignerFullName;
        }

        if (!string.IsNullOrWhiteSpace(commonName))
        {
            return commonName;
        }

        // Only reached when the subject is null or whitespace, because ExtractCommonName returns
        // the whole subject when it finds no marker.
        return normalizedCertificateSubject;
    }

    private static string? ExtractCommonName(string? certificateSubject)
    {
        if (string.IsNullOrWhiteSpace(certificateSubject))
        {
            return null;
        }

        // Takes the first "CN=" match, case-insensitive, and ends the value at the next comma. For
        // example, "CN=\"A B\", O=X" gives A B.
        var cnIndex = certificateSubject.IndexOf("CN=", StringComparison.OrdinalIgnoreCase);
        if (cnIndex >= 0)
        {
            var start = cnIndex + "CN=".Length;
            var end = certificateSubject.IndexOf(',', start);
            var commonName = end >= 0
                ? certificateSubject[start..end]
                : certificateSubject[start..];

            return commonName.Trim().Trim('"');
        }

        // The "EName," marker is tried only when no "CN=" is present, and its value is cut the
        // same way.
        var enameIndex = certificateSubject.IndexOf("EName,", StringComparison.OrdinalIgnoreCase);
        if (enameIndex >= 0)
        {
            var start = enameIndex + "EName,".Length;
            var end = certificateSubject.IndexOf(',', start);
            var commonName = end >= 0
                ? certificateSubject[start..end]
                : certificateSubject[start..];

            return commonName.Trim().Trim('"');
        }

        // With no marker, the whole trimmed subject is treated as the common name.
        return certificateSubject;
    }
}
