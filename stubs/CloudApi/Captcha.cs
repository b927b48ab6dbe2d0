// Stand-in for the cloud API server (loopback), for running and testing the client here.
using System.IO;

namespace CloudApi
{
    /// <summary>Draws a digits-only captcha as a small black-on-white 24-bit BMP.</summary>
    internal static class Captcha
    {
        // 3x5 glyphs of the digits 0-9, one row per 3 bits.
        private static readonly int[][] Glyphs =
        {
            new[] { 7, 5, 5, 5, 7 }, new[] { 2, 6, 2, 2, 7 }, new[] { 7, 1, 7, 4, 7 }, new[] { 7, 1, 7, 1, 7 },
            new[] { 5, 5, 7, 1, 1 }, new[] { 7, 4, 7, 1, 7 }, new[] { 7, 4, 7, 5, 7 }, new[] { 7, 1, 1, 1, 1 },
            new[] { 7, 5, 7, 5, 7 }, new[] { 7, 5, 7, 1, 7 }
        };

        private const int Scale = 6;

        public static byte[] Render(string digits)
        {
            var width = (digits.Length * 4 + 1) * Scale;
            var height = 7 * Scale;
            var stride = (width * 3 + 3) & ~3;
            using (var bmp = new MemoryStream())
            using (var w = new BinaryWriter(bmp))
            {
                w.Write((byte)'B');
                w.Write((byte)'M');
                w.Write(54 + stride * height);
                w.Write(0);
                w.Write(54);
                w.Write(40);
                w.Write(width);
                w.Write(height);
                w.Write((short)1);
                w.Write((short)24);
                w.Write(0);
                w.Write(stride * height);
                w.Write(2835);
                w.Write(2835);
                w.Write(0);
                w.Write(0);
                for (var y = height - 1; y >= 0; y--)
                {
                    for (var x = 0; x < width; x++)
                    {
                        var ink = IsInk(digits, x / Scale, y / Scale);
                        var v = ink ? (byte)0 : (byte)255;
                        w.Write(v);
                        w.Write(v);
                        w.Write(v);
                    }

                    for (var p = width * 3; p < stride; p++)
                    {
                        w.Write((byte)0);
                    }
                }

                w.Flush();
                return bmp.ToArray();
            }
        }

        private static bool IsInk(string digits, int cx, int cy)
        {
            var row = cy - 1;
            var index = (cx - 1) / 4;
            var col = (cx - 1) % 4;
            if (cx < 1 || row < 0 || row > 4 || col > 2 || index >= digits.Length)
            {
                return false;
            }

            var glyph = Glyphs[digits[index] - '0'];
            return (glyph[row] & (4 >> col)) != 0;
        }
    }
}
