/*
 * Code-behind for the feedback view, created anew for each import. MEF injects the view model
 * through the private ViewModel property, and its setter binds it as the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Behaviors;

namespace Evrania.Services.Outlook.UI.Modules.Settings.Views.Feedback
{
    /// <summary>
    /// Interaction logic for FeedbackView.xaml
    /// </summary>  
    [ViewExport(ViewNames.FeedbackView)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class FeedbackView
    {
        public FeedbackView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the FeedbackViewModel
        /// </summary>
        [Import]
        private FeedbackViewModel ViewModel
        {
            get { return DataContext as FeedbackViewModel; }
            set
            {
                DataContext = value;
                // Makes WPF re-run CanExecute for bound commands at once, so buttons reflect the
                // newly attached view model instead of waiting for the next user input.
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
