/*
 * Converts between Unity Color values and colours packed as 0xRRGGBB integers, and gives named
 * palette colours built from packed constants. Alpha is not part of the packed form: colours from
 * IntToColour are fully opaque and ColourToInt drops alpha.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Utils
{
    public static class ColorUtils
    {
        public const int RED = 0xca7c83;
        public const int GREEN = 0x9cbfa2;
        public const int WHITE = 0xffffff;
        public const int BROWN = 0x343025;
        public const int GREY = 0xf2e5c0;

        public static Color Red { get { return IntToColour(RED); } }
        public static Color Green { get { return IntToColour(GREEN); } }
        public static Color White { get { return IntToColour(WHITE); } }
        public static Color Brown { get { return IntToColour(BROWN); } }
        public static Color Grey { get { return IntToColour(GREY); } }

        /// <summary>
        /// Unpacks 8 bits per channel; example 0x336699 gives r 0x33 = 51 → 0.2, g 102 → 0.4, b 153
        /// → 0.6.
        /// </summary>
        public static Color IntToColour(int hexColour)
        {
            // The byte cast keeps only the low 8 bits after each shift, so the higher channels are
            // dropped.
            int r = (byte)(hexColour >> 16);
            int g = (byte)(hexColour >> 8);
            int b = (byte)hexColour;

            return new Color(r / 255.0f, g / 255.0f, b / 255.0f);
        }

        /// <summary>
        /// Expects components from 0 to 1, so each channel rounds to 0–255 and fits its 8 bits; a
        /// larger value would carry into the next channel's bits.
        /// </summary>
        public static int ColourToInt(Color colour)
        {
            int r = Mathf.RoundToInt(colour.r * 255);
            int g = Mathf.RoundToInt(colour.g * 255);
            int b = Mathf.RoundToInt(colour.b * 255);
            int x = 0;

            // Red goes to bits 16–23, green to 8–15 and blue to 0–7, the layout IntToColour reads
            // back.
            x |= r << 16;
            x |= g << 8;
            x |= b;

            return x;
        }
    }
}
