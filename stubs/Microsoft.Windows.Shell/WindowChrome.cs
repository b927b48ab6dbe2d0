// Stub: stands in for Microsoft.Windows.Shell.WindowChrome (custom window frame: glass thickness, corner radius,
// caption height). Setting it on a window applies the same frame through the framework's System.Windows.Shell.WindowChrome.
using System.Windows;

namespace Microsoft.Windows.Shell
{
    public class WindowChrome
    {
        public Thickness GlassFrameThickness { get; set; }

        public CornerRadius CornerRadius { get; set; }

        public double CaptionHeight { get; set; }

        public static void SetWindowChrome(Window window, WindowChrome chrome)
        {
            System.Windows.Shell.WindowChrome.SetWindowChrome(window, chrome == null ? null : new System.Windows.Shell.WindowChrome
            {
                GlassFrameThickness = chrome.GlassFrameThickness,
                CornerRadius = chrome.CornerRadius,
                CaptionHeight = chrome.CaptionHeight
            });
        }
    }
}
