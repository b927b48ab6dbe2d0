/*
 * Resolves a culture name string to a flag image loaded from the Flags folder of the assets
 * assembly. It first derives a lowercase two-letter region code from the culture itself. When that
 * fails, it falls back to a small table that can use the Office culture's region. The resulting
 * code becomes the file name, so de-DE gives de.png. A missing stream clears the target with null,
 * while a load failure leaves it unchanged via Binding.DoNothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.UI.Controls;

namespace Evrania.Services.Outlook.UI.Infrastructure.Converters
{
    public sealed class CultureToFlagConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Binding.DoNothing;
            }

            string iso = "";
            try
            {
                // zxx has no region, so the name itself is used as the file name.
                if (String.Equals((string)value, "zxx", StringComparison.InvariantCultureIgnoreCase))
                {
                    iso = (string)value;
                }
                else
                {
                    // A neutral name such as "en" ends up in the catch because RegionInfo rejects
                    // neutral cultures, which leaves iso empty for the fallback below.
                    var ci = new CultureInfo((string)value, false);
                    var ri = new RegionInfo(ci.LCID);
                    iso = ri.TwoLetterISORegionName.ToLower();
                }
            }
            catch (Exception)
            {
            }

            if (String.IsNullOrWhiteSpace(iso))
            {
                try
                {
                    // If reading the Office culture throws, the switch never runs and iso stays
                    // empty, so even "da" gets no mapping.
                    var ci = OfficeCultureManager.GetOfficeCultureInfo();
                    var ri = new RegionInfo(ci.LCID);

                    switch ((string)value)
                    {
                        case "en":
                            // For "en", the Office region picks the flag when it is us, en or gb:
                            // an Office culture of en-GB gives gb, while fr-FR gives us.
                            if (ri.TwoLetterISORegionName.Equals("us", StringComparison.OrdinalIgnoreCase) || ri.TwoLetterISORegionName.Equals("en", StringComparison.OrdinalIgnoreCase) || ri.TwoLetterISORegionName.Equals("gb", StringComparison.OrdinalIgnoreCase))
                            {
                                iso = ri.TwoLetterISORegionName.ToLower();
                            }
                            else
                            {
                                iso = "us";
                            }
                            break;
                        case "da":
                            iso = "dk";
                            break;
                        case "sv":
                            iso = "se";
                            break;
                        default:
                            iso = (string)value;
                            break;
                    }
                }
                catch (Exception)
                {
                }
            }
            
            try
            {
                var path = "/Evrania.Services.Outlook.Assets;component/Flags/" + iso + ".png";
                var uri = new Uri(path, UriKind.Relative);
                var info = Application.GetResourceStream(uri);

                if (info == null)
                {
                    return null;
                }

                var result = new BitmapImage();
                result.BeginInit();
                result.StreamSource = info.Stream;
                result.EndInit();

                return result;
            }
            catch
            {
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
