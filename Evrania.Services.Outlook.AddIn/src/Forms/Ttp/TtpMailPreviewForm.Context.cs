/*
 * Hosts a WPF view inside an Outlook form through a WinForms ElementHost. Navigate asks the
 * bootstrapper's window service to load the TtpMailPreview view into that host with the given
 * parameters. The form hides, rather than closes, whenever the user switches folders; that handler
 * is attached in the constructor and detached in Dispose.
 */
using System.Windows.Forms.Integration;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Ttp.Views;
using Evrania.Services.Outlook.UI.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Forms;
using System.Drawing;
using Evrania.Services.Outlook.UI.Core;

namespace Evrania.Services.Outlook.AddIn.Forms.Ttp
{
    public partial class TtpMailPreviewForm : AddinExpress.OL.ADXOlForm, ITtpNavigationAwareForm
    {
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<TtpMailPreviewForm>();

        public TtpMailPreviewForm()
        {
            InitializeComponent();
            // Paired with the removal in Dispose, so the event source does not keep calling a
            // disposed form.
            this.ADXFolderSwitch += TtpMailPreviewForm_ADXFolderSwitch;
        }


        private void TtpMailPreviewForm_ADXFolderSwitch(object sender, ADXFolderSwitchEventArgs args)
        {
            this.Hide(); // Closes this form on user switch to another folder
        }

        /// <summary>
        ///     Returns the working color of the add-in managed form and its child controls.
        /// </summary>
        public override Color BackColor => Color.FromArgb(255, 255, 255);

        public ElementHost ElementHost => this.wpfElementHost;

        public void Navigate(NavigationParameters navigationParameters)
        {
            // The parameters are passed through unchanged, null included; this form reads none of
            // them itself.
            BootstrapperFactory.Instance.WindowService.NavigateToOutlookRegion(ViewNames.TtpMailPreview, navigationParameters, this.wpfElementHost);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                this.ADXFolderSwitch -= TtpMailPreviewForm_ADXFolderSwitch;
            }

            base.Dispose(disposing);
        }

        
    }

}
