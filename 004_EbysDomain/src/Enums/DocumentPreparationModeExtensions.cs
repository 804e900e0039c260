/*
 * Maps a document preparation mode to a physical flag, a one-letter prefix token and a Turkish
 * display name.
 */
namespace Ebys.Domain.Enums;

public static class DocumentPreparationModeExtensions
{
    public static bool IsPhysical(this DocumentPreparationMode mode)
        => mode is DocumentPreparationMode.MandatoryPhysical or DocumentPreparationMode.ExtraordinaryPhysical;

    /// <summary>
    /// Only the two physical modes get their own token; any other value, including an undefined
    /// one, falls through to "E".
    /// </summary>
    public static string GetOfficialPrefixToken(this DocumentPreparationMode mode)
        => mode switch
        {
            DocumentPreparationMode.MandatoryPhysical => "Z",
            DocumentPreparationMode.ExtraordinaryPhysical => "O",
            _ => "E",
        };

    public static string GetDisplayName(this DocumentPreparationMode mode)
        => mode switch
        {
            DocumentPreparationMode.MandatoryPhysical => "Zorunlu Hâl",
            DocumentPreparationMode.ExtraordinaryPhysical => "Olağanüstü Durum",
            _ => "Elektronik",
        };
}
