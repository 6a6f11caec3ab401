// Stand-in for the author's DinoLib: loads an image the mod ships into Futile under its name.
using System;
using System.IO;

namespace DinoLib
{
    public static class DCustom
    {
        /// <summary>Reads folder/name.png beside the build (under assets/ when assetFolder is set).</summary>
        public static void LoadCustomAsset(string name, string folder, bool assetFolder)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, assetFolder ? "assets" : "", folder);
            Futile.atlasManager.LoadImage(name, File.ReadAllBytes(Path.Combine(dir, name + ".png")));
        }
    }
}
