/*
 * Checks two pure domain rules. The first is each document preparation mode's physical flag and
 * official number prefix token. The second is how a signature position is chosen: the first value
 * is trimmed and used unless blank, then the trimmed second, else null.
 */
using Ebys.Domain.Entities;
using Ebys.Domain.Enums;

namespace Ebys.Tests;

public class DomainRulesTests
{
    [Theory]
    [InlineData(DocumentPreparationMode.MandatoryPhysical, true, "Z")]
    [InlineData(DocumentPreparationMode.ExtraordinaryPhysical, true, "O")]
    [InlineData(DocumentPreparationMode.Electronic, false, "E")]
    public void Preparation_mode_decides_physical_flow_and_official_prefix(DocumentPreparationMode mode, bool physical, string prefix)
    {
        Assert.Equal(physical, mode.IsPhysical());
        Assert.Equal(prefix, mode.GetOfficialPrefixToken());
    }

    [Fact]
    public void Signature_position_falls_back_to_title_and_trims()
    {
        Assert.Equal("Müdür", User.ResolveSignaturePosition("  Müdür ", "Uzman"));
        Assert.Equal("Uzman", User.ResolveSignaturePosition(" ", " Uzman "));
        Assert.Null(User.ResolveSignaturePosition(null, "  "));
    }
}
