/*
 * Code-behind for the view that extends a secure message's expiry date; it loads its XAML and
 * takes its view model from MEF composition.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Policy.Views
{
    [ViewExport(ViewNames.ExtendSecureMessageDateView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ExtendSecureMessageDateView
    {
        public ExtendSecureMessageDateView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter has no getter and only assigns the imported view model to DataContext, so the
        /// XAML bindings resolve against it. Because both parts are NonShared, each composed view
        /// gets a new view model.
        /// </summary>
        [Import]
        private ExtendSecureMessageDateViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
