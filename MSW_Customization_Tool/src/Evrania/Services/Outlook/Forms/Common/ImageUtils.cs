using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Evrania.Services.Outlook.Forms.Common {
    public static class ImageUtils {

        /// <summary>
        /// Turns the bitmap grey in place, keeping each pixel's alpha; the grey level is the
        /// pixel's luminance.
        /// </summary>
        public static void Grayscale(Bitmap bitmap) {
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            try {
                int length = data.Stride * data.Height;
                byte[] pixels = new byte[length];
                Marshal.Copy(data.Scan0, pixels, 0, length);
                // Format32bppArgb is stored as B, G, R, A.
                for (int i = 0; i + 3 < length; i += 4) {
                    byte grey = (byte)((pixels[i] * 114 + pixels[i + 1] * 587 + pixels[i + 2] * 299) / 1000);
                    pixels[i] = grey;
                    pixels[i + 1] = grey;
                    pixels[i + 2] = grey;
                }
                Marshal.Copy(pixels, 0, data.Scan0, length);
            } finally {
                bitmap.UnlockBits(data);
            }
        }
    }
}
