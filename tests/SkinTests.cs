/*
 * Checks that each of QuadeLix's six SkinInfo arrays holds a name and a matching prefix.
 */
using System.Linq;
using DevExpress.UserSkins.Valneza;
using Xunit;

public class SkinTests
{
    [Fact]
    public void EverySkinPrefixIsItsNameInLowerCaseWithADot()
    {
        var skins = new QuadeLix();
        var infos = typeof(QuadeLix).GetProperties().Where(p => p.Name.StartsWith("SkinInfo"))
            .Select(p => (string[])p.GetValue(skins, null)).ToList();

        Assert.Equal(6, infos.Count);
        // For example, a name "Abc" requires the prefix "abc.".
        Assert.All(infos, info => Assert.Equal(info[0].ToLowerInvariant() + ".", info[1]));
    }
}
