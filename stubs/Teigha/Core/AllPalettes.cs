// Stand-in for the Teigha (ODA) SDK: the colour palettes.
namespace Teigha.Core
{
    public static class AllPalettes
    {
        /// <summary>
        /// 256 entries on a black background: grey levels.
        /// </summary>
        public static uint[] getDarkPalette()
        {
            var palette = new uint[256];
            for (uint i = 0; i < palette.Length; i++)
            {
                palette[i] = 0xFF000000 | (i << 16) | (i << 8) | i;
            }

            return palette;
        }
    }
}
