using System.Windows.Forms.Integration;
using Microsoft.Practices.Prism.Regions;

namespace Evrania.Services.Outlook.Ttp.Views
{
    /// <summary>
    /// A WinForms form that hosts WPF content through ElementHost and accepts Prism navigation
    /// requests.
    /// </summary>
    public interface ITtpNavigationAwareForm
    {
        #region public properties

        /// <summary>
        /// The underlying winforms container
        /// </summary>
        ElementHost ElementHost { get; }

        #endregion

        #region public methods

        /// <summary>
        /// Called by the form to instruct the form to navigate to a view or another form.
        /// </summary>
        void Navigate(NavigationParameters navigationParameters);

        #endregion
    }
}
