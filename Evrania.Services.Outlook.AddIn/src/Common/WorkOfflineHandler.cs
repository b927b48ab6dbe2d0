using System;
using AddinExpress.MSO;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;

namespace Evrania.Services.Outlook.AddIn.Common
{
    using Microsoft.Office.Core;
    using Microsoft.Office.Interop.Outlook;

    /// <summary>
    /// The mail client's Work Offline command as the service's online state follows it (the other half is in
    /// OutlookMenu.cs): the profile it asks, the command-bar button of the versions before 2013, and the unhooking.
    /// </summary>
    internal partial class WorkOfflineHandler
    {
        private readonly OutlookProfile _outlookProfile;

        /// <summary>
        /// Finds the built-in Work Offline button on the active explorer's command bars and follows its clicks.
        /// When there is none, the state is read and set through the ribbon command by its MSO id.
        /// </summary>
        private void InitializeMenuButton()
        {
            Explorer explorer = null;
            try
            {
                explorer = _outlookProfile.Session.Application.ActiveExplorer();
                _menuButton = explorer?.CommandBars.FindControl(Type.Missing, WorkOfflineMenuButtonId, Type.Missing, Type.Missing) as CommandBarButton;
                if (_menuButton != null)
                {
                    _menuButton.Click += MenuButtonClicked;
                }
            }
            catch (System.Exception ex)
            {
                _menuButton = null;
                if (_log.IsErrorEnabled)
                {
                    _log.Error("Unable to find the outlook work offline menu button.", ex);
                }
            }
            finally
            {
                ComObj<object>.SafeRelease(explorer, false);
            }
        }

        public void Dispose()
        {
            if (_ribbonButton != null)
            {
                _ribbonButton.OnAction -= RibbonButtonClicked;
                _ribbonButton = null;
            }

            if (_menuButton != null)
            {
                _menuButton.Click -= MenuButtonClicked;
                ComObj<object>.SafeRelease(_menuButton, false);
                _menuButton = null;
            }
        }
    }
}
