using System;
using System.Drawing;
using Microsoft.Win32;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension;

namespace Evrania.Services.Outlook.AddIn.Framework
{
    /// <summary>
    /// The mail client's look as its user settings hold it: the Office theme
    /// (HKCU\Software\Microsoft\Office\&lt;major&gt;.0\Common, value "UI Theme"), the ribbon icon set and the panel
    /// colour that go with it. A missing or unreadable setting gives the default (colorful) theme.
    /// </summary>
    public static class OutlookSettings
    {
        private static readonly ILog _log = Log.Default.GetLogger(typeof(OutlookSettings));

        private const string UiThemeValueName = "UI Theme";

        public static RibbonIconTheme GetRibbonIconTheme()
        {
            try
            {
                var keyName = $@"Software\Microsoft\Office\{(int)OutlookHelper.OutlookMajorVersion}.0\Common";
                using (var key = Registry.CurrentUser.OpenSubKey(keyName, false))
                {
                    var value = key?.GetValue(UiThemeValueName);
                    if (value is int theme && Enum.IsDefined(typeof(RibbonIconTheme), theme))
                    {
                        return (RibbonIconTheme)theme;
                    }
                }
            }
            catch (Exception ex)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to read the Office theme.", ex);
                }
            }

            return default(RibbonIconTheme);
        }

        /// <summary>
        /// The background of the mail client's panels in its theme.
        /// </summary>
        public static Color GetOutlookThemeColor()
        {
            switch (GetRibbonIconTheme())
            {
                case RibbonIconTheme.DarkGray:
                    return Color.FromArgb(212, 212, 212);
                case RibbonIconTheme.Black:
                    return Color.FromArgb(38, 38, 38);
                default:
                    return Color.White;
            }
        }
    }
}
