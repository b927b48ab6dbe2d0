using System;
using System.Drawing;

namespace Evrania.Services.Outlook.Extension.WindowsApi
{
    /// <summary>
    /// The display scaling Windows runs with, read from the screen's logical DPI (96 DPI = 100 percent).
    /// </summary>
    public static class WindowsDpiInfo
    {
        private const float DefaultDpi = 96f;

        /// <summary>The scaling steps Windows offers.</summary>
        public enum WindowsDpiType
        {
            X100,
            X125,
            X150,
            X175,
            X200,
            Percent100 = X100,
            Percent125 = X125,
            Percent150 = X150,
            Percent175 = X175,
            Percent200 = X200
        }

        /// <summary>The screen's logical DPI, horizontal (X) and vertical (Y).</summary>
        public static Point GetCurrentDpi()
        {
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return new Point((int)graphics.DpiX, (int)graphics.DpiY);
            }
        }

        /// <summary>True when the screen is scaled above 125 percent (above 120 DPI).</summary>
        public static bool IsDpiGreaterThan125 => GetDpi() > DefaultDpi * 1.25f;

        /// <summary>The scaling step the screen's DPI falls in (a DPI between two steps takes the lower one).</summary>
        public static WindowsDpiType GetDpiType()
        {
            var scale = GetDpi() / DefaultDpi;
            if (scale >= 2.0f)
            {
                return WindowsDpiType.X200;
            }
            if (scale >= 1.75f)
            {
                return WindowsDpiType.X175;
            }
            if (scale >= 1.5f)
            {
                return WindowsDpiType.X150;
            }
            if (scale >= 1.25f)
            {
                return WindowsDpiType.X125;
            }
            return WindowsDpiType.X100;
        }

        private static float GetDpi()
        {
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                return graphics.DpiX;
            }
        }
    }
}
