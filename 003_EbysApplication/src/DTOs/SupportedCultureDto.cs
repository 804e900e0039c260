namespace Ebys.Application.DTOs;

/// <summary>
/// Dil seçimi için kullanılan desteklenen kültür bilgisi.
/// </summary>
public record SupportedCultureDto(string Culture, string DisplayName);
