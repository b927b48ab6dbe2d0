using System.Windows.Forms.Integration;
using Microsoft.Practices.Prism.Regions;
using Evrania.Services.Outlook.Ttp.Views;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.Extension.WindowsApi;
using System.Windows.Forms;

namespace Evrania.Services.Outlook.AddIn.Forms.Ttp
{
    public partial class TtpWarningPanel : AddinExpress.OL.ADXOlForm, ITtpNavigationAwareForm
    {
        public TtpWarningPanel()
        {
            InitializeComponent();
            // Detached again in Dispose, only on the disposing path.
            this.ADXFolderSwitch += TtpWarningPanel_ADXFolderSwitch;
        }

        /// Hides Message Warning panel window when user changes to another folder
        private void TtpWarningPanel_ADXFolderSwitch(object sender, AddinExpress.OL.ADXOlForm.ADXFolderSwitchEventArgs args)
        {
            this.Hide(); // Closes this form on user switch to another folder
        }

        public ElementHost ElementHost => this.wpfElementHost;

        public void Navigate(NavigationParameters navigationParameters)
        {
            // The height is applied only when "TtpFormRegionHeight" is present and its ToString
            // parses as an int. Otherwise the designer height stays. Navigation runs in every
            // case, even with null parameters.
            if (navigationParameters != null)
            {
                var requestedFormRegionHeight = navigationParameters["TtpFormRegionHeight"];
                if (requestedFormRegionHeight != null && int.TryParse(requestedFormRegionHeight.ToString(), out int formRegionHeight ))
                {
                    // This method works to configure the height of the form region only when the user is using default OOTB Outlook screen zoom level - of 100%. 
                    SetFormRegionSize(formRegionHeight);
                }
            };
            BootstrapperFactory.Instance.WindowService.NavigateToOutlookRegion(ViewNames.TtpMessageWarning, navigationParameters, this.wpfElementHost);
        }

        /// <summary>
        /// Below 120 DPI on X, the requested height is used unchanged. Otherwise a fixed pad is
        /// added by DPI type: 125% +20, 150% +40, 175% +60, 200% +80. For example, 75 at 150% gives
        /// 115.
        /// </summary>
        private void SetFormRegionSize(int requestedHeight)
        {
            //Default Windows DPI i.e., 100%-> 96 DPI
            if (WindowsDpiInfo.GetCurrentDpi().X < 120)
                this.Height = requestedHeight;
            else
            { //Screen zoom level has been changed
                var dpiType = WindowsDpiInfo.GetDpiType();
                switch (dpiType)
                {
                    case WindowsDpiInfo.WindowsDpiType.Percent125:
                        this.Height = requestedHeight + 20;
                        break;
                    case WindowsDpiInfo.WindowsDpiType.Percent150:
                        this.Height = requestedHeight + 40;
                        break;
                    case WindowsDpiInfo.WindowsDpiType.Percent175:
                        this.Height = requestedHeight + 60;
                        break;
                    case WindowsDpiInfo.WindowsDpiType.Percent200:
                        this.Height = requestedHeight + 80;
                        break;
                    // Any DPI type not listed gets the largest pad, +100.
                    default:
                        this.Height = requestedHeight + 100;
                        break;
                }
                // To adjust the control alignment with respect to DPI, set the AutoScaleMode as Dpi, load-Time to account for the font size increases. 
                this.AutoScaleMode = AutoScaleMode.Dpi;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                this.ADXFolderSwitch -= TtpWarningPanel_ADXFolderSwitch;
            }

            base.Dispose(disposing);
        }
    }
}
