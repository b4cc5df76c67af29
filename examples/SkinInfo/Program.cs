// Example: the skin loader's part. It finds QuadeLix's SkinInfo1..SkinInfo6 by reflection and
// prints each skin name and its resource-name prefix.
using System;
using DevExpress.UserSkins.Valneza;

static class Program
{
    static void Main()
    {
        var skins = new QuadeLix();
        for (int i = 1; i <= 6; i++)
        {
            var info = (string[])typeof(QuadeLix).GetProperty("SkinInfo" + i).GetValue(skins, null);
            Console.WriteLine("{0} -> {1}", info[0], info[1]);
        }
    }
}
